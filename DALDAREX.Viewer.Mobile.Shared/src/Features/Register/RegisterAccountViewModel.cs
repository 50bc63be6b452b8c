using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AutoMapper;
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation;
using DALDAREX.Viewer.Mobile.Shared.Features.Validation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    /// <summary>
    /// Registration account view model.
    /// </summary>
    public class RegisterAccountViewModel : BaseRegistrationViewModel
    {
        /// <summary>
        /// The IAlertView instance used to show prompts.
        /// </summary>
        private readonly IAlertView alertView;

        /// <summary>
        /// Backing field for the register user command.
        /// </summary>
        private RegisterUserCommand registerUserCommand;

        /// <summary>
        /// Backing field for the Username property.
        /// </summary>
        private string username = string.Empty;

        /// <summary>
        /// Backing field for the Password property.
        /// </summary>
        private string password = string.Empty;

        /// <summary>
        /// Backing field for the IsRelativeRegistration property.
        /// </summary>
        private bool isRelativeRegistration;

        /// <summary>
        /// Collection of Children.
        /// </summary>
        private ObservableCollection<ChildViewModel> children;

        /// <summary>
        /// Backing field for the Client property.
        /// </summary>
        private ClientViewModel client;

        /// <summary>
        /// Occurs when the RelativeRegistrationComplete is requested.
        /// </summary>
        public event System.EventHandler RelativeRegistrationComplete;

        /// <summary>
        /// Occurs when the PrivacyPolicyRequested is requested.
        /// </summary>
        public event System.EventHandler PrivacyPolicyRequested;

        /// <summary>
        /// Occurs when the TermsOfUseRequested is requested.
        /// </summary>
        public event System.EventHandler TermsOfUseRequested;

        /// <summary>
        /// Occurs when the SelectClientRequested is requested.
        /// </summary>
        public event System.EventHandler SelectClientRequested;

        /// <summary>
        /// Occurs when the CameraSelectionRequested is requested.
        /// </summary>
        public event System.EventHandler CameraSelectionRequested;

        /// <summary>
        /// Gets or sets the command the perform the TermsOfUse action.
        /// </summary>
        public Command TermsOfUseCommand { get; set; }

        /// <summary>
        /// Gets or sets the command the perform the PrivacyPolicy action.
        /// </summary>
        public Command PrivacyPolicyCommand { get; set; }

        /// <summary>
        /// Gets or sets the command the perform the SelectClient action.
        /// </summary>
        public Command SelectClientCommand { get; set; }

        /// <summary>
        /// Gets or sets the command the perform the GoToCameraSelection action.
        /// </summary>
        public Command GoToCameraSelectionCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterAccountViewModel"/> class.
        /// </summary>
        /// <param name="mediator">Async Mediator Interface.</param>
        /// <param name="alertView">Alert view instance.</param>
        public RegisterAccountViewModel(IAsyncMediator mediator, IAlertView alertView)
            : base(mediator)
        {
            // Stored for SubmitRelativeRegistration, which shows the registration result's errors
            // through it.
            this.alertView = alertView;
            // Created here so the RegisterUserCommand setter can clear and refill it even before
            // any Children assignment.
            this.children = new ObservableCollection<ChildViewModel>();

            this.TermsOfUseCommand = new Command(this.OnTermsOfUseRequested);
            this.PrivacyPolicyCommand = new Command(this.OnPrivacyPolicyRequested);
            this.SelectClientCommand = new Command(this.OnSelectClientRequested);
            // Validation runs inside NavigateToCameraSelection, so the camera step is only
            // requested after every check passes.
            this.GoToCameraSelectionCommand =
                new Command(async () => await this.NavigateToCameraSelection());

            // This view model receives the preschool picked on the select-client screen through
            // this message. OnClientSelected then sets Client and checks the email against that
            // preschool.
            MessagingCenter.Subscribe<SelectClientViewModel, ClientViewModel>(
                this, MessageCenterKeys.ClientSelected, this.OnClientSelected);
        }

        /// <summary>
        /// Gets or sets the backing field for Register User Command.
        /// </summary>
        public override RegisterUserCommand RegisterUserCommand
        {
            get => this.registerUserCommand;
            set
            {
                this.registerUserCommand = value;

                // Assigning a command rebuilds the child entries from scratch, so any names
                // already typed are discarded. The collection instance is kept, so no Children
                // change notification is raised.
                this.children.Clear();
                // One entry per child in the command's ChildCount. A count of zero leaves the list
                // empty, and then the parent path has no child-name checks.
                for (var i = 0; i < value.ChildCount; i++)
                {
                    // Placeholders are numbered from 1, so with a ChildCount of 3 they read "1",
                    // "2" and "3".
                    this.children.Add(
                        new ChildViewModel(this.Mediator)
                        {
                            Placeholder = (i + 1).ToString()
                        });
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is registering as relative.
        /// </summary>
        public bool IsRelativeRegistration
        {
            get => this.isRelativeRegistration;
            set
            {
                this.isRelativeRegistration = value;

                this.OnPropertyChanged(nameof(this.IsRelativeRegistration));
                // The button label depends on this flag, so the label must be refreshed whenever
                // the flag changes.
                this.OnPropertyChanged(nameof(this.NextButtonText));
            }
        }

        /// <summary>
        /// Gets or sets the Username.
        /// </summary>
        public string Username
        {
            get => this.username;
            set
            {
                // Null becomes an empty string, so ShouldNotBeEmpty and other string checks never
                // see null.
                this.username = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Username));
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get => this.password;
            set
            {
                this.password = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Password));
            }
        }

        /// <summary>
        /// Gets the text for the Next button.
        /// </summary>
        public string NextButtonText =>
            this.IsRelativeRegistration ? "Submit" : "Next";

        /// <summary>
        /// Gets or sets an observable collection of Children.
        /// </summary>
        public ObservableCollection<ChildViewModel> Children
        {
            get => this.children;
            set
            {
                this.children = value;
                this.OnPropertyChanged(nameof(Children));
            }
        }

        /// <summary>
        /// Gets or sets the selected ClientViewModel.
        /// </summary>
        [FriendlyName("Preschool")]
        public ClientViewModel Client
        {
            get => this.client;
            set
            {
                this.client = value;

                this.OnPropertyChanged(nameof(this.Client));
                // ClientName is computed from Client, so it needs its own notification for bound
                // labels to update.
                this.OnPropertyChanged(nameof(this.ClientName));
            }
        }

        /// <summary>
        /// Gets the name of the client.
        /// </summary>
        public string ClientName =>
            this.Client != null ? this.Client.Name : "Select a Preschool";

        /// <summary>
        /// Called when the privacy policy is requested.
        /// </summary>
        private void OnPrivacyPolicyRequested()
        {
            this.PrivacyPolicyRequested?.Invoke(this, null);
        }

        /// <summary>
        /// Called when the Terms of Use is requested.
        /// </summary>
        private void OnTermsOfUseRequested()
        {
            this.TermsOfUseRequested?.Invoke(this, null);
        }

        /// <summary>
        /// Called when the select client is requested.
        /// </summary>
        private void OnSelectClientRequested()
        {
            this.SelectClientRequested?.Invoke(this, null);
        }

        /// <summary>
        /// Navigates to the camera using a new view model to share the command.
        /// </summary>
        private async Task NavigateToCameraSelection()
        {
            var validator = new Validator<RegisterAccountViewModel>(this);

            // These three checks apply to both paths. The child-name checks further down apply
            // only to parent registrations.
            validator.ShouldNotBeEmpty(x => x.Username);
            validator.ShouldNotBeEmpty(x => x.Password);
            validator.ShouldNotBeNull(x => x.Client);

            // A relative's registration ends at this step and is submitted here. A parent's
            // registration goes on to camera selection.
            if (this.IsRelativeRegistration)
            {
                await validator.ValidateAndExecute<ValidateRegisterRelativeAccountStepCommand>(
                    async () =>
                    {
                        // The account fields are copied onto the shared command before it is sent,
                        // so the command carries the input from every step.
                        Mapper.Map(this, this.RegisterUserCommand);

                        await this.SubmitRelativeRegistration();
                    },
                    this.Mediator);
            }
            else
            {
                // Each empty child name adds its own error, reported by its 1-based position, for
                // example "Child #2's name should not be empty."
                for (var i = 0; i < this.children.Count; i++)
                {
                    if (string.IsNullOrEmpty(this.children[i].Name))
                    {
                        validator.AddError($"Child #{i + 1}'s name should not be empty.");
                    }
                }

                await validator.ValidateAndExecute<ValidateRegisterParentAccountStepCommand>(
                    () =>
                    {
                        // The command is updated only after validation succeeds, so input that
                        // fails the checks never reaches the shared command.
                        Mapper.Map(this, this.RegisterUserCommand);

                        this.OnCameraSelectionRequested();
                    },
                    this.Mediator);
            }
        }

        /// <summary>
        /// Submits the relative registration.
        /// </summary>
        private async Task SubmitRelativeRegistration()
        {
            // IsBusy is set and the loading dialog is shown only around the mediator call. The
            // result is checked after the dialog is hidden, so an error alert never appears on top
            // of it.
            this.IsBusy = true;
            DialogService.ShowLoading("Submitting Registration");

            var registrationResult = await this.Mediator.ExecuteAsync(this.RegisterUserCommand);

            // There is no try/finally here. If ExecuteAsync throws, the loading dialog and IsBusy
            // are left as they are.
            DialogService.HideLoading();
            this.IsBusy = false;

            // On success the completion event is raised. On error the errors are shown and the
            // user stays on this step.
            if (registrationResult.HasErrors)
            {
                this.alertView.ShowError(registrationResult.Errors.ToErrorString(), "OK");
            }
            else
            {
                this.RelativeRegistrationComplete?.Invoke(this, null);
            }
        }

        /// <summary>
        /// Called when the camera selection is requested.
        /// </summary>
        private void OnCameraSelectionRequested()
        {
            this.CameraSelectionRequested?.Invoke(this, null);
        }

        /// <summary>
        /// This is async void because it is a message handler, so its exceptions are not observed
        /// by any caller.
        /// </summary>
        private async void OnClientSelected(SelectClientViewModel sender, ClientViewModel client)
        {
            // Client is set before the email check, so the preschool stays selected even if that
            // check reports an error.
            this.Client = client;

            // The contract pairs the chosen preschool with the email entered earlier, so the email
            // can be validated for that preschool. int.Parse throws if the client's Id is not an
            // integer.
            var validator = new Validator<RegisterEmailAddressContract>(new RegisterEmailAddressContract
            {
                CenterId = int.Parse(client.Id),
                EmailAddress = RegisterUserCommand.EmailAddress
            });

            // The action is empty, so only the validation feedback has an effect here.
            await validator.ValidateAndExecute<ValidateEmailCommand>(
                () =>
                {
                },
              this.Mediator);
        }
    }
}
