/*
 * A Button subclass whose settings come from its XAML markup.
 */
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class GreenButton : Button
    {
        public GreenButton()
        {
            InitializeComponent();
        }
    }
}
