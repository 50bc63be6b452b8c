/*
 * Backs the screen that blocks the app until an update is installed. It exposes a fixed message
 * and the store button label for binding. The download command opens the store link from
 * AppSettings in the system-preferred browser, and shows an error dialog if opening fails.
 */
using Envoc.Core.Common.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.MobileConfiguration
{
    public class ForcedUpdatePageViewModel : BaseViewModel
    {
        private string updateText = string.Empty;
        private string buttonText = string.Empty;

        public ForcedUpdatePageViewModel(IAsyncMediator mediator) : base(mediator)
        {
            // The constructor writes the backing fields directly. No change notification is needed
            // because nothing is bound yet.
            buttonText = AppSettings.StoreText;
            updateText = "An update is required to continue. Please use the button below to visit the store and download it.";
            DownloadCommand = new Command(ExecuteDownloadClick);
        }

        public Command DownloadCommand { get; set; }

        public string UpdateText
        {
            get
            {
                return updateText;
            }
            set
            {
                updateText = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(UpdateText));
            }
        }

        public string ButtonText
        {
            get
            {
                return buttonText;
            }
            set
            {
                buttonText = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(ButtonText));
            }
        }

        /// <summary>
        /// The method is async void to fit the Command's Action delegate. The catch keeps an
        /// exception from escaping, since an async void method has no caller that could observe it.
        /// </summary>
        private async void ExecuteDownloadClick()
        {
            try
            {
                await Browser.OpenAsync(AppSettings.StoreLink, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                // Any exception from opening the link ends here with the same message, whatever
                // its cause.
                DialogService.ShowError("No valid browser detected. Please visit the store and download the update.");
            }
        }
    }
}
