/*
 * Registration page that reacts to view model events by resolving and pushing pages for the
 * privacy policy, terms of use, client selection and camera selection. Callers seed the view model
 * through SetRegistration. The command it stores is later handed on to the camera selection page.
 * The relative registration completion handler is attached only while the page is showing. It
 * shows an alert whose button pops back to the root of the navigation stack.
 */
using System;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public partial class RegisterAccountPage : BaseContentPage
    {
        private readonly RegisterAccountViewModel viewModel;
        private readonly StyledAlertView alertView;
        private readonly IResolver resolver;

        public RegisterAccountPage(RegisterAccountViewModel viewModel, IResolver resolver)
        {
            this.resolver = resolver;
            this.viewModel = viewModel;
            BindingContext = viewModel;
            InitializeComponent();

            // These four subscriptions last for the page's whole life, unlike the completion
            // event, which is tied to appearing and disappearing.
            viewModel.PrivacyPolicyRequested += (sender, e) => ShowPrivacyPolicy();
            viewModel.TermsOfUseRequested += (sender, e) => ShowTermsOfUse();
            viewModel.SelectClientRequested += (sender, e) => NavigateToSelectClient();
            viewModel.CameraSelectionRequested += (sender, e) => NavigateToCameraSelection();

            // The alert wraps the current Content, so it has to be created after
            // InitializeComponent has built that content.
            alertView = new StyledAlertView(Content);
        }

        protected override void OnAppearing()
        {
            // Attaching here and detaching in OnDisappearing means a completion raised while
            // another page covers this one shows no alert.
            viewModel.RelativeRegistrationComplete += RegistrationComplete;
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            viewModel.RelativeRegistrationComplete -= RegistrationComplete;
            base.OnDisappearing();
        }

        /// <summary>
        /// A Relative user type marks this as a relative registration.
        /// </summary>
        public void SetRegistration(RegisterUserCommand registration, int bubbleCount)
        {
            viewModel.RegisterUserCommand = registration;
            // Any user type other than Relative leaves IsRelativeRegistration false.
            viewModel.IsRelativeRegistration = registration.UserType == RegisterUserType.Relative;
            viewModel.BubbleCount = bubbleCount;
        }

        private async void ShowPrivacyPolicy()
        {
            // The policy page is wrapped in a BaseNavigationPage and shown modally. Its Done
            // button pops it again.
            await Navigation.PushModalAsync(new BaseNavigationPage(resolver.Resolve<PrivacyPolicyPage>()));
        }

        private async void ShowTermsOfUse()
        {
            await Navigation.PushModalAsync(new BaseNavigationPage(resolver.Resolve<TermsOfServicePage>()));
        }

        private async void NavigateToSelectClient()
        {
            var nextPage = resolver.Resolve<SelectClientPage>();
            await Navigation.PushAsync(nextPage);
        }

        private void RegistrationComplete(object sender, EventArgs e)
        {
            alertView.Show(
                "Success!",
                "Your account is now being processed and pending approval. You will receive an authorization email once setup is complete!\n\n*Please note: Account setup and approval can take up to 1-2 business day(s).",
                "Awesome!",
                GoToLogin);
        }

        private async void GoToLogin()
        {
            // Pops without animation all the way to the root page.
            await Navigation.PopToRootAsync(false);
        }

        private async void NavigateToCameraSelection()
        {
            var nextPage = resolver.Resolve<SelectCamerasPage>();
            // Passes on the same RegisterUserCommand set by SetRegistration before the push, so
            // the camera page works on this registration.
            nextPage.SetRegistration(viewModel.RegisterUserCommand);
            await Navigation.PushAsync(nextPage);
        }
    }
}
