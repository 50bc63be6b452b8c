using System.Threading.Tasks;
using AutoMapper;
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation;
using DALDAREX.Viewer.Mobile.Shared.Features.Validation;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    /// <summary>
    /// Register start view model.
    /// </summary>
    public class RegisterStartViewModel : BaseRegistrationViewModel
    {
        /// <summary>
        /// Backing field for the ChildCount property.
        /// </summary>
        private int childCount = 1;

        /// <summary>
        /// Backing field for the FirstName property.
        /// </summary>
        private string firstName = string.Empty;

        /// <summary>
        /// Backing field for the LastName property.
        /// </summary>
        private string lastName = string.Empty;

        /// <summary>
        /// Backing field for the ParentFirstName property.
        /// </summary>
        private string parentFirstName = string.Empty;

        /// <summary>
        /// Backing field for the ParentLastName property.
        /// </summary>
        private string parentLastName = string.Empty;

        /// <summary>
        /// Backing field for the ParentEmail property.
        /// </summary>
        private string parentEmail = string.Empty;

        /// <summary>
        /// Backing field for the Relation property.
        /// </summary>
        private string relation = string.Empty;

        /// <summary>
        /// Occurs when the RegisterDetails is requested.
        /// </summary>
        public event System.EventHandler RegisterDetailsRequested;

        /// <summary>
        /// Gets or sets the command to perform the GoToRegisterDetails action.
        /// </summary>
        public Command GoToRegisterDetailsCommand { get; set; }
       
        /// <summary>
        /// Decrease and increase ChildCount, keeping it between 1 and 3.
        /// </summary>
        public Command MinusCommand { get; set; }
        public Command PlusCommand { get; set; }
        
        /// <summary>
        /// These two toggles choose the parent or relative path. SetToggleStates keeps exactly one
        /// of them selected.
        /// </summary>
        public ToggleButtonViewModel ParentToggleButtonViewModel { get; set; }
        public ToggleButtonViewModel RelativeToggleButtonViewModel { get; set; }

        /// <summary>
        /// Number of children being registered. It is mapped onto the command and later sizes the
        /// child-name list on the account step.
        /// </summary>
        public int ChildCount
        {
            get => this.childCount;
            set
            {
                this.childCount = value;
                OnPropertyChanged(nameof(ChildCount));
            }
        }

        /// <summary>
        /// Gets or sets the First Name.
        /// </summary>
        public string FirstName
        {
            get => this.firstName;
            set
            {
                this.firstName = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.FirstName));
            }
        }

        /// <summary>
        /// Gets or sets the Last Name.
        /// </summary>
        public string LastName
        {
            get => this.lastName;
            set
            {
                this.lastName = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.LastName));
            }
        }

        /// <summary>
        /// Gets or sets the Parent First Name.
        /// </summary>
        public string ParentFirstName
        {
            get => this.parentFirstName;
            set
            {
                this.parentFirstName = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.ParentFirstName));
            }
        }

        /// <summary>
        /// Gets or sets the Parent Last Name.
        /// </summary>
        public string ParentLastName
        {
            get => this.parentLastName;
            set
            {
                this.parentLastName = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.ParentLastName));
            }
        }

        /// <summary>
        /// Gets or sets the Parent Email.
        /// </summary>
        public string ParentEmail
        {
            get => this.parentEmail;
            set
            {
                this.parentEmail = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.ParentEmail));
            }
        }

        /// <summary>
        /// Gets or sets the Relation.
        /// </summary>
        public string Relation
        {
            get => this.relation;
            set
            {
                this.relation = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Relation));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterStartViewModel"/> class.
        /// </summary>
        /// <param name="mediator">Async Mediator interface.</param>
        public RegisterStartViewModel(IAsyncMediator mediator)
            : base(mediator)
        {
            this.GoToRegisterDetailsCommand =
                new Command(async () => await this.NavigateToRegisterDetails());
            
            MinusCommand = new Command(ExecuteMinusClick);
            PlusCommand = new Command(ExecutePlusClick);

            // The parent path is selected at start. Untogglable means tapping a selected button
            // does not deselect it.
            ParentToggleButtonViewModel = new ToggleButtonViewModel(mediator)
                {IsSelected = true, Untogglable = true};
            
            RelativeToggleButtonViewModel = new ToggleButtonViewModel(mediator)
                {Untogglable = true};

            // The shared command is created on this first step. Later steps map their fields onto
            // it.
            this.RegisterUserCommand = new RegisterUserCommand();
            // The parent flow starts with 4 progress bubbles. SetToggleStates switches this to 3
            // for a relative.
            this.BubbleCount = 4;

            // ToggleButtonToggled messages drive the choice between the parent and relative paths.
            MessagingCenter.Subscribe<ToggleButtonViewModel>(
                this,
                MessageCenterKeys.ToggleButtonToggled,
                this.SetToggleStates);
        }

        /// <summary>
        /// Navigates to the register details using a new instance.
        /// </summary>
        private async Task NavigateToRegisterDetails()
        {
            var validator = new Validator<RegisterStartViewModel>(this);

            validator.ShouldNotBeEmpty(x => x.FirstName);
            validator.ShouldNotBeEmpty(x => x.LastName);

            // The parent's name, email and relation are required only when registering as a
            // relative.
            if (this.RelativeToggleButtonViewModel.IsSelected)
            {
                validator.ShouldNotBeEmpty(x => x.ParentFirstName);
                validator.ShouldNotBeEmpty(x => x.ParentLastName);
                validator.ShouldNotBeEmpty(x => x.ParentEmail);
                validator.ShouldNotBeEmpty(x => x.Relation);
            }

            // The step command used for server-side validation depends on which path is selected.
            if (this.ParentToggleButtonViewModel.IsSelected)
            {
                await validator.ValidateAndExecute<ValidateRegisterParentStartStepCommand>(
                    () =>
                    {
                        this.ContinueToRegisterDetails();
                    },
                    this.Mediator);
            }
            else
            {
                await validator.ValidateAndExecute<ValidateRegisterRelativeStartStepCommand>(
                    () =>
                    {
                        this.ContinueToRegisterDetails();
                    },
                    this.Mediator);
            }
        }

        /// <summary>
        /// Called when the register details is requested.
        /// </summary>
        private void OnRegisterDetailsRequested()
        {
            this.RegisterDetailsRequested?.Invoke(this, null);
        }

        private void ExecuteMinusClick()
        {
            // Stops at 1, so at least one child is always registered.
            if (ChildCount <= 1) return;
            ChildCount--;
        }

        private void ExecutePlusClick()
        {
            // Stops at 3 children.
            if (ChildCount >= 3) return;
            ChildCount++;
        }

        /// <summary>
        /// Keeps the two toggles mutually exclusive. It also sets the bubble count: 4 for a parent
        /// and 3 for a relative, whose flow has one step fewer.
        /// </summary>
        private void SetToggleStates(ToggleButtonViewModel viewModel)
        {
            // Any message whose sender is not the parent toggle is treated as the relative toggle.
            if (viewModel == ParentToggleButtonViewModel)
            {
                BubbleCount = 4;
                RelativeToggleButtonViewModel.IsSelected = false;
            }
            else
            {
                BubbleCount = 3;
                ParentToggleButtonViewModel.IsSelected = false;
            }
        }

        private void ContinueToRegisterDetails()
        {
            // Fields are mapped before UserType is set, so this explicit assignment is the one
            // that remains.
            Mapper.Map(this, this.RegisterUserCommand);

            this.RegisterUserCommand.UserType = this.ParentToggleButtonViewModel.IsSelected ? RegisterUserType.Parent : RegisterUserType.Relative;

            this.OnRegisterDetailsRequested();
        }
    }
}
