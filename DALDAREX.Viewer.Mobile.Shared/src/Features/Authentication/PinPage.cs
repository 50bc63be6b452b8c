/*
 * Modal page with two modes chosen by SetIsSettingPin. In create mode, the first entry is held in
 * memory and the second must match it; the PIN is then stored under the given username, the modal
 * closes and PinCreated is raised. In unlock mode, the entry is compared with the PIN stored for
 * the saved account, and success sets App.IsPinEntered before closing. Biometric unlock is offered
 * on appearing only in unlock mode, and only when the user enabled it and the device reports it
 * available.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication
{
    /// <summary>
    /// Creates a PIN after a remembered login (entered twice), or asks for the stored account's
    /// PIN, or its fingerprint when the user turned that on, when the app comes back.
    /// </summary>
    public class PinPage : BaseContentPage
    {
        readonly IKeyValueStorageService storageService;
        readonly IBiometric biometric;
        readonly Label lblInstructions = new Label { TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center };
        readonly Entry txtPin = new Entry { Placeholder = "PIN", IsPassword = true, Keyboard = Keyboard.Numeric };

        /// <summary>
        /// Non-null means create mode, and it is also the username whose PIN key gets written.
        /// </summary>
        string settingPinForUsername;
        /// <summary>
        /// The first of the two create-mode entries. It is cleared on a mismatch so the user starts
        /// over.
        /// </summary>
        string firstPin;

        public PinPage(IKeyValueStorageService storageService, IBiometric biometric)
        {
            this.storageService = storageService;
            this.biometric = biometric;

            BackgroundColor = Colors.DarkPurple;
            var btnContinue = new Button { Text = "Continue" };
            btnContinue.Clicked += (sender, e) => PinEntered();
            lblInstructions.Text = "Enter your PIN";
            Content = new StackLayout { Padding = 30, VerticalOptions = LayoutOptions.Center, Children = { lblInstructions, txtPin, btnContinue } };
        }

        public event EventHandler PinCreated;

        /// <summary>
        /// Must be called before the page appears, because OnAppearing reads the mode to decide
        /// whether to offer biometrics.
        /// </summary>
        public void SetIsSettingPin(string username)
        {
            settingPinForUsername = username;
            lblInstructions.Text = "Create a PIN";
        }

        /// <summary>
        /// Returning true swallows the hardware back button, so back cannot dismiss the page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (settingPinForUsername != null || App.CurrentUserState?.IsBiometricAuthEnabled != true || !await biometric.IsAvailableAsync())
            {
                return;
            }

            // A failed, cancelled or unavailable result leaves the PIN field in use. The prompt's
            // cancel button reads Use PIN.
            var result = await biometric.AuthenticateAsync(new AuthenticationRequestConfiguration("Unlock " + App.Name) { CancelTitle = "Use PIN" });
            if (result.Authenticated)
            {
                await Unlock();
            }
        }

        async void PinEntered()
        {
            var pin = txtPin.Text;
            // Cleared at once, so every attempt, right or wrong, starts from an empty field.
            txtPin.Text = string.Empty;
            if (string.IsNullOrEmpty(pin))
            {
                return;
            }

            if (settingPinForUsername == null)
            {
                // The stored PIN is read fresh on every attempt, under the key for the saved
                // account's username.
                if (pin == storageService.GetByKey(StorageKeys.GetPinKey(AccountService.GetAccount()?.Username)))
                {
                    await Unlock();
                }
                else
                {
                    await DisplayAlert("Incorrect PIN", "The PIN you entered is not correct. Please try again.", "OK");
                }
            }
            else if (firstPin == null)
            {
                firstPin = pin;
                lblInstructions.Text = "Enter the PIN again";
            }
            else if (pin != firstPin)
            {
                firstPin = null;
                lblInstructions.Text = "Create a PIN";
                await DisplayAlert("PINs Do Not Match", "The two PINs were not the same. Please create your PIN again.", "OK");
            }
            else
            {
                storageService.Store(StorageKeys.GetPinKey(settingPinForUsername), pin);
                // The modal closes before PinCreated is raised, so handlers run with this page
                // already gone.
                await Navigation.PopModalAsync(false);
                PinCreated?.Invoke(this, EventArgs.Empty);
            }
        }

        async System.Threading.Tasks.Task Unlock()
        {
            // Set before popping, so the flag is already in place when the page underneath
            // reappears.
            App.IsPinEntered = true;
            await Navigation.PopModalAsync(false);
        }
    }
}
