/*
 * Defines a Button subclass whose code-behind does nothing beyond loading its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class PrimaryButton : Button
    {
        public PrimaryButton()
        {
            InitializeComponent();
        }
    }
}
