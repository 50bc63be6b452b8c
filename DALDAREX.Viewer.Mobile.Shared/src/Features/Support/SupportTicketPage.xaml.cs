/*
 * Shows a support-ticket view bound to a view model and turns two of its events into styled
 * alerts. The handlers are attached while the page is visible and removed when it disappears. The
 * view model's OnAppearing runs only after subscribing, so events it raises then are still caught.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public partial class SupportTicketPage : ContentPage
    {
        private readonly SupportTicketViewModel viewModel;
        private readonly StyledAlertView alertView;

        public SupportTicketPage(SupportTicketViewModel viewModel)
        {
            this.viewModel = viewModel;
            InitializeComponent();
            BindingContext = viewModel;

            // Content is only set by InitializeComponent, so the alert view must be created after
            // that call.
            alertView = new StyledAlertView(Content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing keeps one handler per visible
            // period, so repeated appearances do not show duplicate alerts.
            viewModel.ShowSuccessMessage += ShowSuccessMessage;
            viewModel.ShowAlreadySubmittedMessage += ShowAlreadySubmittedMessage;

            viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            viewModel.ShowSuccessMessage -= ShowSuccessMessage;            
            viewModel.ShowAlreadySubmittedMessage -= ShowAlreadySubmittedMessage;
        }
        
        /// <summary>
        /// Reads and writes go straight to the view model; the page keeps no copy of its own.
        /// </summary>
        public string TicketReason
        {
            get => viewModel.TicketReason;
            set => viewModel.TicketReason = value;
        }

        void ShowSuccessMessage(object sender, EventArgs e)
        {
            var title = "Success";
            var message = "Your support ticket has been submitted successfully. You should recieve a response via email within 1 business day.";
            var buttonTitle = "OK";
            // Tapping OK pops this page off the navigation stack.
            Action buttonTapped = async () =>
            {
                await Navigation.PopAsync();
            };

            alertView.Show(title, message, buttonTitle, buttonTapped);
        }

        void ShowAlreadySubmittedMessage(object sender, EventArgs e)
        {
            var title = "Already Submitted";
            var message = "Your recent submission has been processed and will be reviewed shortly. Our team will follow up soon with response and/or account updates. Thank you for the opportunity to service you!";
            var buttonTitle = "OK";

            // No action is passed, so unlike the success alert this one does not navigate away.
            alertView.Show(title , message, buttonTitle, null);
        }
    }


}
