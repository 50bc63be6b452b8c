/*
 * Page for the room request list that turns view-model events into styled alerts. Event handlers
 * and a camera selection message subscription are attached in OnAppearing and removed in
 * OnDisappearing, so a hidden page keeps none of them. A submitted request shows a success alert
 * whose button pops the navigation stack back to the root page, while a repeat submission shows an
 * informational alert instead.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.Register;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public partial class RoomRequestListPage : BaseContentPage
    {
        private readonly RoomRequestListViewModel viewModel;
        private readonly StyledAlertView alertView;

        public RoomRequestListPage(RoomRequestListViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            this.viewModel = viewModel;
            
            // Created after InitializeComponent, so Content already holds the layout built from
            // XAML that the alert attaches to.
            alertView = new StyledAlertView(Content);
        }

        protected override async void OnAppearing()
        {
            // The message payload is ignored; any camera selection change just takes focus away
            // from the search bar.
            MessagingCenter.Subscribe<CameraViewModel, CameraViewModel>(this, 
                MessageCenterKeys.CameraSelectionChanged, (sender, selectedCamera) =>
                {
                    SearchBar.Unfocus();
                });
            base.OnAppearing();
            // Handlers are attached before awaiting the view model, so events raised while it
            // loads still reach the page.
            viewModel.RequestSubmitted += RequestSubmitted;
            viewModel.ShowAlreadySubmittedMessage += ShowAlreadySubmittedMessage;
            await viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Matches the subscription in OnAppearing; without it the messaging center would keep
            // calling this page after it leaves the screen.
            MessagingCenter.Unsubscribe<CameraViewModel, CameraViewModel>(this, MessageCenterKeys.CameraSelectionChanged);
            base.OnDisappearing();
            viewModel.RequestSubmitted -= RequestSubmitted;
            viewModel.ShowAlreadySubmittedMessage -= ShowAlreadySubmittedMessage;
        }

        void RequestSubmitted(object sender, EventArgs e)
        {
            alertView.Show("Success!",
                "Your Room Request is now being processed and is pending approval. You will receive an " +
                "authorization email once setup is complete!" +
                "\n\n*Please note: Room Access and approval can take up to 1-2 business day(s).", "Awesome!",
                GoToCameras);
        }

        async void GoToCameras()
        {
            // Passing false pops to the root without an animation.
            await Navigation.PopToRootAsync(false);
        }

        void ShowAlreadySubmittedMessage(object sender, EventArgs e)
        {
            alertView.Show("Already Submitted",
                "Your recent submission has been processed and will be reviewed shortly. Our team will follow up soon with response and/or account updates. Thank you for the opportunity to service you!",
                "OK");
        }
    }
}
