/*
 * First registration step. On each appearance it subscribes to the view model's
 * RegisterDetailsRequested event, then loads locations and after that clients. When the event
 * fires, the registration command and bubble count are handed to a resolved RegisterDetailsPage
 * before it is pushed, so they are set before that page appears.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class RegisterStartPage : BaseContentPage
    {
        private readonly RegisterStartViewModel viewModel;
        private readonly IResolver resolver;

        public RegisterStartPage(RegisterStartViewModel viewModel, IResolver resolver)
        {
            this.resolver = resolver;
            this.viewModel = viewModel;
            this.InitializeComponent();
            this.BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing before the loads means the handler is already attached while locations
            // and clients are still being fetched.
            this.viewModel.RegisterDetailsRequested += this.OnRegisterDetailsRequested;
            await this.viewModel.LoadLocations();
            await this.viewModel.LoadClients();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the handler added on appearing, so each visit leaves one subscription at
            // most.
            this.viewModel.RegisterDetailsRequested -= this.OnRegisterDetailsRequested;
        }

        private async void OnRegisterDetailsRequested(object sender, EventArgs e)
        {
            RegisterDetailsPage registerDetailsPage = this.resolver.Resolve<RegisterDetailsPage>();

            registerDetailsPage.SetRegistration(
                this.viewModel.RegisterUserCommand,
                this.viewModel.BubbleCount);

            await this.Navigation.PushAsync(registerDetailsPage);
        }
    }
}
