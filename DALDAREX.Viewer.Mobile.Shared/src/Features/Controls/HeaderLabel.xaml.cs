/*
 * Code-behind for a Label subclass whose constructor only loads its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class HeaderLabel : Label
    {
        public HeaderLabel()
        {
            InitializeComponent();
        }
    }
}
