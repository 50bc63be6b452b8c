/*
 * Builds a XAML-defined button whose binding context is taken from the app's container, so its
 * bindings resolve against a ToggleButtonViewModel.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class ToggleButton : Button
    {
        public ToggleButton()
        {
            InitializeComponent();
            BindingContext = App.Container.GetInstance<ToggleButtonViewModel>();            
        }
    }
}
