using System.ComponentModel;
using System.Runtime.CompilerServices;
using Envoc.Core.Shared.BarCode;
using DALDAREX.Viewer.Mobile.Shared.Features.Terminal.PinCode;
using DALDAREX.Viewer.Mobile.Shared.Features.Terminal.Scan;
using DALDAREX.Viewer.Mobile.Shared.Features.Terminal.Welcome;
using DALDAREX.Viewer.Mobile.Shared.Models.Interfaces;
using DALDAREX.Viewer.Mobile.Shared.Services.Interfaces;
using DALDAREX.Viewer.Mobile.Shared.Services.Providers.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class ToggleButton : Button
    {
        public ToggleButton()
        {
            InitializeComponent();
            // Set after InitializeComponent, replacing any inherited context, so this button's
            // bindings resolve against the view model from the container.
            BindingContext = App.Container.GetInstance<ToggleButtonViewModel>();            
        }
    }
}
