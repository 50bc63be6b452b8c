using System;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Common.Features.Options;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Validation;
using DALDAREX.Viewer.Mobile.Shared.Features.Validation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Xamarin.Forms;
using MvvmHelpers;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    /// <summary>
    /// Register details view model.
    /// </summary>
    public class RegisterDetailsViewModel : BaseRegistrationViewModel
    {
        /// <summary>
        /// The default keyboard for zip code.
        /// </summary>
        private Keyboard zipcodeKeyboard = Keyboard.Numeric;

        /// <summary>
        /// Backing field for the Address property.
        /// </summary>
        private string address = string.Empty;

        /// <summary>
        /// Backing field for the City property.
        /// </summary>
        private string city = string.Empty;

        /// <summary>
        /// Backing field for the State property.
        /// </summary>
        private string state = string.Empty;

        /// <summary>
        /// Backing field for a zip code.
        /// </summary>
        private string zipCode = string.Empty;

        /// <summary>
        /// Backing field for the EmailAddress property.
        /// </summary>
        private string emailAddress = string.Empty;

        /// <summary>
        /// Backing field for the VerifyEmailAddress property.
        /// </summary>
        private string verifyEmailAddress = string.Empty;

        /// <summary>
        /// Backing field for the Mobile Phone Number property.
        /// </summary>
        private string mobilePhoneNumber = string.Empty;

        /// <summary>
        /// Backing field for the Territory property.
        /// </summary>
        private string territory = string.Empty;

        /// <summary>
        /// Backing field for the Country property.
        /// </summary>
        private string country = string.Empty;

        /// <summary>
        /// Occurs when the RegisterAccount is requested.
        /// </summary>
        public event System.EventHandler RegisterAccountRequested;

        /// <summary>
        /// Gets or sets the command to perform the GoToRegisterAccount action.
        /// </summary>
        public Command GoToRegisterAccountCommand { get; set; }

        /// <summary>
        /// Runs when the country changes. It reloads the territory list and picks the zip code
        /// keyboard.
        /// </summary>
        public Command CountryChangedCommand { get; set; }

        /// <summary>
        /// Display labels of the countries loaded by LoadLocations.
        /// </summary>
        public ObservableRangeCollection<string> Countries { get; set; } =
            new ObservableRangeCollection<string>();

        /// <summary>
        /// Territory labels for the current country. CountryChanged replaces the list when the
        /// country changes.
        /// </summary>
        public ObservableRangeCollection<string> Territories { get; set; } =
            new ObservableRangeCollection<string>();

        /// <summary>
        /// Gets or sets the TerritoryId.
        /// </summary>
        [FriendlyName("State")]
        public int? TerritoryId { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        public string Address
        {
            get => this.address;
            set
            {
                this.address = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Address));
            }
        }

        /// <summary>
        /// Gets or sets the City.
        /// </summary>
        public string City
        {
            get => this.city;
            set
            {
                this.city = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.City));
            }
        }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        [Obsolete("Use Territory instead")]
        public string State
        {
            get => this.state;
            set
            {
                this.state = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.State));
            }
        }

        /// <summary>
        /// Country label as selected. CountryChanged compares it with "US" to choose the zip code
        /// keyboard.
        /// </summary>
        public string Country
        {
            get => this.country;
            set
            {
                this.country = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Country));
            }
        }

        /// <summary>
        /// Territory label as selected. Setting it also resolves TerritoryId, which is the value
        /// that validation checks.
        /// </summary>
        public string Territory
        {
            get => this.territory;
            set
            {
                // The Id is looked up before the label is stored. If no territory has this exact
                // label, TerritoryId becomes null and the State check fails. If several
                // territories share the label, SingleOrDefault throws.
                TerritoryId = territories?.SingleOrDefault(x => x.Label == value)?.Value;
                this.territory = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Territory));
            }
        }

        /// <summary>
        /// Gets or sets the ZipCode.
        /// </summary>
        [FriendlyName("Zip")]
        public string ZipCode
        {
            get => this.zipCode;
            set
            {
                this.zipCode = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.ZipCode));
            }
        }

        /// <summary>
        /// Keyboard used for zip code entry: numeric for "US", default for other countries.
        /// </summary>
        public Keyboard ZipcodeKeyboard
        {
            get => this.zipcodeKeyboard;
            set
            {
                this.zipcodeKeyboard = value;
                this.OnPropertyChanged(nameof(ZipcodeKeyboard));
            }
        }

        /// <summary>
        /// Gets or sets the EmailAddress.
        /// </summary>
        [FriendlyName("Email")]
        public string EmailAddress
        {
            get => this.emailAddress;
            set
            {
                this.emailAddress = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.EmailAddress));
            }
        }

        /// <summary>
        /// Gets or sets the VerifyEmailAddress.
        /// </summary>
        [FriendlyName("Verify Email")]
        public string VerifyEmailAddress
        {
            get => this.verifyEmailAddress;
            set
            {
                this.verifyEmailAddress = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.VerifyEmailAddress));
            }
        }

        /// <summary>
        /// Gets or sets the MobilePhoneNumber.
        /// </summary>
        [FriendlyName("Mobile")]
        public string MobilePhoneNumber
        {
            get => this.mobilePhoneNumber;
            set
            {
                this.mobilePhoneNumber = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.MobilePhoneNumber));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterDetailsViewModel"/> class.
        /// </summary>
        /// <param name="mediator">Async Mediator interface.</param>
        public RegisterDetailsViewModel(IAsyncMediator mediator)
            : base(mediator)
        {
            this.GoToRegisterAccountCommand =
                new Command(async () => await this.NavigateToRegisterAccount());

            this.CountryChangedCommand = new Command(async () => await this.CountryChanged());
        }

        /// <summary>
        /// The base class fills countries and territories. Only their labels are added here for the
        /// pickers, and only while a list is empty, so a return to the page keeps the lists and
        /// their selections.
        /// </summary>
        public override async Task LoadLocations()
        {
            await base.LoadLocations();
            
            if (countries != null && !Countries.Any())
            {
                Countries.AddRange(
                    countries.Select(x => x.Label));
            }

            if (territories != null && !Territories.Any())
            {
                Territories.AddRange(
                    territories.Select(x => x.Label));
            }
        }

        /// <summary>
        /// Starts the form on "US" with a numeric zip code keyboard, matching what CountryChanged
        /// chooses for "US".
        /// </summary>
        public void SetDefault()
        {
            Country = "US";
            ZipcodeKeyboard = Keyboard.Numeric;
        }

        /// <summary>
        /// Navigates to the register account view model using a new instance.
        /// </summary>
        private async Task NavigateToRegisterAccount()
        {
            // The number is normalized before the phone check, so that check and the mapped
            // command both see the formatted value.
            this.MobilePhoneNumber = this.MobilePhoneNumber.AsPhoneNumber();

            var validator = new Validator<RegisterDetailsViewModel>(this);

            validator.ShouldNotBeEmpty(x => x.Address);
            validator.ShouldNotBeEmpty(x => x.City);
            validator.ShouldNotBeEmpty(x => x.ZipCode);
            // The State requirement is checked through TerritoryId, because a territory label only
            // passes if it matched a loaded territory.
            validator.ShouldNotBeNull(x => x.TerritoryId);
            validator.ShouldNotBeEmpty(x => x.EmailAddress);
            validator.ShouldBeValid(
                x => x.EmailAddress,
                this.EmailAddress.IsValidEmail());

            validator.ShouldNotBeEmpty(x => x.VerifyEmailAddress);
            // This is an exact, case-sensitive comparison. Addresses that differ only in letter
            // case are reported as not matching.
            if (this.EmailAddress != this.VerifyEmailAddress)
            {
                validator.AddError("Email Address and Verify Email Address do not match.");
            }

            validator.ShouldBeValid(
                x => x.MobilePhoneNumber,
                this.MobilePhoneNumber.IsValidPhoneNumber());

            await validator.ValidateAndExecute<ValidateRegisterDetailsStepCommand>(
                () =>
                {
                    // Only validated details are copied onto the shared command, and the next step
                    // is only requested after that.
                    Mapper.Map(this, this.RegisterUserCommand);

                    this.OnRegisterAccountRequested();
                },
                this.Mediator);
        }

        private async Task CountryChanged()
        {
            // Territories must be loaded for the new country before the list is replaced, or the
            // picker would show the previous country's entries.
            await LoadTerritories(Country);
            // The previously selected Territory and TerritoryId are not cleared here.
            Territories.ReplaceRange(territories.Select(x => x.Label));
                
            // The comparison ignores case, so "us" also selects the numeric keyboard.
            if (string.Equals(Country, "US", StringComparison.InvariantCultureIgnoreCase))
            {
                ZipcodeKeyboard = Keyboard.Numeric;
            }
            else
            {
                ZipcodeKeyboard = Keyboard.Default;
            }
        }

        /// <summary>
        /// Called when the register account is requested.
        /// </summary>
        private void OnRegisterAccountRequested()
        {
            this.RegisterAccountRequested?.Invoke(this, null);
        }
    }
}
