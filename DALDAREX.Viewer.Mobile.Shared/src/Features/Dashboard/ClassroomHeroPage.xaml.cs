/*
 * Hosts the Classroom Hero submission form. It binds the page to its view model and listens for
 * the view model's success event only while the page is visible. On success it leaves the page and
 * then shows a thank-you popup.
 */
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using Xamarin.Forms;
using System;
using Rg.Plugins.Popup.Services;
using DALDAREX.Viewer.Mobile.Shared.Features.Popups;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public partial class ClassroomHeroPage
    {
        private readonly ClassroomHeroViewModel viewModel;
        private readonly StyledAlertView alertView;
        public ClassroomHeroPage(ClassroomHeroViewModel viewModel)
        {
            this.viewModel = viewModel;
            InitializeComponent();
            BindingContext = viewModel;
            // StyledAlertView is built after InitializeComponent because it needs the Content that
            // the XAML has just created.
            alertView = new StyledAlertView(this.Content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in OnDisappearing keeps a single handler
            // attached, even when the page appears many times.
            viewModel.ShowSuccessMessage += ShowSuccessMessage;
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On tablets the video takes a quarter of the screen height. For example, a screen
                // height of 1024 gives a height of 256.
                this.classroomHeroVideo.HeightRequest = App.ScreenHeight / 4;
            }

            viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.ShowSuccessMessage -= ShowSuccessMessage;
        }     

        private async void ShowSuccessMessage(object sender, EventArgs e)
        {
            // The page is popped first, so the popup shows over the page underneath rather than
            // over the form.
            await Navigation.PopAsync();
            await PopupNavigation.Instance.PushAsync(new SuccessPopup("Thank you", "Your Classroom Hero story has been successfully submitted."));
        }    
    }
}
