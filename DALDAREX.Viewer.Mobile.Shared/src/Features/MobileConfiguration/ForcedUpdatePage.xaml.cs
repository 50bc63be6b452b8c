/*
 * Code-behind for the forced-update screen. It stores the injected view model and binds to it
 * after building the XAML.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.MobileConfiguration
{
    public partial class ForcedUpdatePage
    {
        private readonly ForcedUpdatePageViewModel viewModel;

        public ForcedUpdatePage(ForcedUpdatePageViewModel viewModel)
        {
            this.viewModel = viewModel;
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
