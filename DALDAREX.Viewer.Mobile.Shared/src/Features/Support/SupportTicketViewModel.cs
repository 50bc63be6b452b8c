/*
 * Holds the four support-ticket fields and fills name, email and preschool from the current user
 * state each time the page appears. Submitting requires all four fields to be non-empty, then
 * checks the support-ticket throttle and sends the ticket through the mediator. When the result
 * has errors, the daily slot is given back and the errors are shown through alertView. Success
 * raises ShowSuccessMessage, and a throttled attempt raises ShowAlreadySubmittedMessage.
 */
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Common.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Validation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class SupportTicketViewModel : BaseViewModel
    {
        private readonly ISupportRequestThrottleService supportRequestThrottleService;
        /// <summary>
        /// Used only to show the errors of a failed submission. Success and throttle messages go
        /// out as events instead.
        /// </summary>
        private readonly IAlertView alertView;
        private string name = string.Empty;
        private string email = string.Empty;
        private string preschool = string.Empty;
        private string ticketReason = string.Empty;

        public event EventHandler ShowSuccessMessage;
        public event EventHandler ShowAlreadySubmittedMessage;

        public Command SubmitSupportTicketCommand { get; set; }

        public SupportTicketViewModel(IAsyncMediator mediator, 
            ISupportRequestThrottleService supportRequestThrottleService, 
            IAlertView alertView) 
            : base(mediator)
        {
            this.alertView = alertView;
            this.supportRequestThrottleService = supportRequestThrottleService;
            SubmitSupportTicketCommand = new Command(ValidateSupportTicket);
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                email = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Preschool
        {
            get { return preschool; }
            set
            {
                preschool = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(Preschool));
            }
        }

        public string TicketReason
        {
            get { return ticketReason; }
            set
            {
                ticketReason = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(TicketReason));
            }
        }

        /// <summary>
        /// Runs on every appearance and overwrites any edits to these three fields. With no user
        /// state the fields keep their current values.
        /// </summary>
        public void OnAppearing()
        {
            var currentState = App.CurrentUserState;
            if (currentState != null)
            {
                Name = currentState.Name;
                Email = currentState.Email;
                Preschool = currentState.Center;
            }
        }

        private void ValidateSupportTicket()
        {
            var validator = new Validator<SupportTicketViewModel>(this);
            // The name, email, preschool and ticket reason must all be non-empty for the
            // submission to proceed.
            validator.ShouldNotBeEmpty(x => x.Name);
            validator.ShouldNotBeEmpty(x => x.Email);
            validator.ShouldNotBeEmpty(x => x.Preschool);
            validator.ShouldNotBeEmpty(x => x.TicketReason);

            // The throttle check sits inside this action, so the day's slot is claimed only when
            // the action runs.
            validator.ValidateAndExecute(async () =>
            {

                if (supportRequestThrottleService.CanSendRequest(SupportRequestType.SupportTicket))
                {
                    await SubmitSupportTicket();
                }
                else
                {
                    // Today's support-ticket slot was already used, so the page shows its
                    // already-submitted message.
                    ShowAlreadySubmittedMessage?.Invoke(this, null);
                }
            });
        }

        private async Task SubmitSupportTicket()
        {
            IsBusy = true;
            DialogService.ShowLoading("Submitting Support Ticket");
            var ticket = new SubmitSupportTicketCommand
                  {
                       Name = this.Name,
                       Email = this.Email,
                       Preschool = this.Preschool,
                       TicketReason = this.TicketReason
                  };
            // The loading dialog and IsBusy are cleared after the result comes back and before
            // either outcome is handled.
            var result = await Mediator.ExecuteAsync(ticket);
            DialogService.HideLoading();
            IsBusy = false;
            if (result.HasErrors)
            {
                // Gives today's slot back. For example, when the handler's post callback never
                // runs, the preset error lands here and the user can try again the same day.
                supportRequestThrottleService.ResetThrottle(SupportRequestType.SupportTicket);
                alertView.ShowError(result.Errors.ToErrorString(), "OK");
            }
            else
            {
                ShowSuccessMessage?.Invoke(this, null);
            }
        }
    }
}
