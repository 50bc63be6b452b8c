/*
 * Shows RoomRequestTileViewModel and turns its two events into styled alerts. Handlers are
 * attached in OnAppearing before the view model loads and detached in OnDisappearing, so each
 * visit has exactly one subscription. The success alert's button pops back to the root page.
 */
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using System;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public partial class RoomRequestTilePage : BaseContentPage
    {
        private readonly RoomRequestTileViewModel viewModel;
        private readonly StyledAlertView alertView;

        public RoomRequestTilePage(RoomRequestTileViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            BindingContext = viewModel;

            // The alert wraps the Content that InitializeComponent builds, so it must be created
            // after that call.
            alertView = new StyledAlertView(Content);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Handlers are attached before loading is awaited, so an event raised during or after
            // the load reaches the page.
            viewModel.RequestAccessComplete += RequestCameraAccessComplete;
            viewModel.ShowAlreadySubmittedMessage += ShowAlreadySubmittedMessage;
            await viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the same handlers that OnAppearing added stops them from stacking up when
            // the page appears again.
            viewModel.RequestAccessComplete -= RequestCameraAccessComplete;
            viewModel.ShowAlreadySubmittedMessage -= ShowAlreadySubmittedMessage;
        }

        private void RequestCameraAccessComplete(object sender, EventArgs e)
        {
            alertView.Show("Success!", "Your Room Request is now being processed and is pending approval. You will receive an authorization email once setup is complete!\n\n" +
                                       "*Please note: Room Access and approval can take up to 1-2 business day(s).", "Awesome!", GoToCameras);
        }

        /// <summary>
        /// Used as the alert's button callback, which is why it is async void. Passing false pops
        /// to the root without animation.
        /// </summary>
        private async void GoToCameras()
        {
            await Navigation.PopToRootAsync(false);
        }

        private void ShowAlreadySubmittedMessage(object sender, EventArgs e)
        {
            // No follow-up action is passed, unlike the success alert, so the user stays on this
            // page.
            alertView.Show("Already Submitted", "Your recent submission has been processed and will be reviewed shortly. " +
                "Our team will follow up soon with response and/or account updates. Thank you for the opportunity to service you!", 
                "OK", null);
        }
    }
}
