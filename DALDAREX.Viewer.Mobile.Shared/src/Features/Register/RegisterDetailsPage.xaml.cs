/*
 * Second registration step. The previous page hands in a registration command and bubble count
 * through SetRegistration before pushing this page, and the view model is bound to the page. When
 * the view model raises RegisterAccountRequested, the same command and count are passed to a
 * resolved RegisterAccountPage, which is then pushed.
 */
using System;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class RegisterDetailsPage : BaseContentPage
    {
        private readonly RegisterDetailsViewModel viewModel;
        private readonly IResolver resolver;

        public RegisterDetailsPage(RegisterDetailsViewModel viewModel, IResolver resolver)
        {
            this.resolver = resolver;
            this.viewModel = viewModel;
            this.BindingContext = viewModel;
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // Locations are awaited before the base call, the subscription and SetDefault, so
            // defaults are applied only once the locations have loaded.
            await this.viewModel.LoadLocations();
            base.OnAppearing();
            this.viewModel.RegisterAccountRequested += this.OnRegisterAccountRequested;
            this.viewModel.SetDefault();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing so that repeated visits don't stack
            // handlers and push the next page more than once.
            this.viewModel.RegisterAccountRequested -= this.OnRegisterAccountRequested;
        }

        private async void OnRegisterAccountRequested(object sender, EventArgs e)
        {
            RegisterAccountPage registerAccountPage = this.resolver.Resolve<RegisterAccountPage>();

            registerAccountPage.SetRegistration(
                this.viewModel.RegisterUserCommand,
                this.viewModel.BubbleCount);

            await this.Navigation.PushAsync(registerAccountPage);
        }

        public void SetRegistration(RegisterUserCommand registration, int bubbleCount)
        {
            this.viewModel.RegisterUserCommand = registration;
            this.viewModel.BubbleCount = bubbleCount;
        }
    }
}
