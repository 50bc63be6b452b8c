/*
 * Drives the login form: it validates the fields, requests the user's configuration through the
 * mediator, then either finishes login at once or first asks the page to create a PIN. The
 * remember-me choice is kept in key-value storage. On the PIN path, DoLogin is handed to the page
 * as the action to run after the PIN is set.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Authentication;
using DALDAREX.Viewer.Common.Features.Users;
using DALDAREX.Viewer.Mobile.Shared.Features.Dashboard;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Xamarin.Forms;
using DALDAREX.Viewer.Mobile.Shared.Features.Alerts;
using AutoMapper;
using Microsoft.AppCenter;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication {
	public class LoginViewModel : BaseViewModel {
		string username = string.Empty;
		string password = string.Empty;
		/// <summary>
		/// Remember me starts on, so by default the PIN step runs for a user with no stored PIN.
		/// </summary>
		bool rememberMe = true;

		private readonly IKeyValueStorageService storageService;
		private readonly IAlertView alertView;

		public LoginViewModel(IKeyValueStorageService storageService, Mediator.IAsyncMediator mediator, IAlertView alertView) : base(mediator) {
			this.storageService = storageService;
			this.alertView = alertView;
			LoginCommand = new Command(ExecuteLogin);
		}

		public Command LoginCommand { get; set; }

		public event EventHandler<PinCreationEventArgs> PinCreationRequested;

		public string Username {
			get => username;
			set {
				username = value;
				OnPropertyChanged(nameof(Username));
			}
		}
		public string Password {
			get => password;
			set {
				password = value;
				OnPropertyChanged(nameof(Password));
			}
		}

		public bool RememberMe {
			get => rememberMe;
			set {
				rememberMe = value;
				OnPropertyChanged(nameof(RememberMe));
			}
		}

		public async void ExecuteLogin() {
			if(String.IsNullOrEmpty(Username) || String.IsNullOrEmpty(Password)) {
				alertView.ShowError("Please enter both a username and password and then try again.", "OK");
				return;
			}

			IsBusy = true;

			DialogService.ShowLoading("Logging In");

			var response = await Mediator.ExecuteAsync<User>(new GetCurrentConfigCommand {
				UserName = Username,
				Password = Password
			});

			DialogService.HideLoading();

			IsBusy = false;
			// A null response means no result came back; the loading dialog is already hidden, so
			// the form stays as it was.
			if(response == null) {
				return;
			}

			// Only the first error is shown.
			if(response.Errors.Any()) {
				var error = response.Errors.FirstOrDefault();
				alertView.ShowError(error.ErrorMessage, "OK");
				return;
			}

			storageService.Store(StorageKeys.RememberMe, RememberMe.ToString());

			// Example: with RememberMe on and no PIN stored under this username,
			// PinCreationRequested is raised. With RememberMe off, or with a stored PIN, login
			// completes immediately.
			if(!RememberMe || !String.IsNullOrEmpty(storageService.GetByKey(StorageKeys.GetPinKey(Username)))) {
				 if(response.Result?.Email != null)
						AppCenter.SetUserId(response.Result.Email);

				DoLogin();
				return;
			}

			OnPinCreationRequested();
		}

		/// <summary>
		/// Saves the credentials, marks the PIN as entered and switches the root page to the
		/// dashboard as logged in. It then shows the introduction popup, and a recording alert if
		/// the screen is being recorded.
		/// </summary>
		private async void DoLogin() {
			await AccountService.SaveAccount(Username, Password);

			App.IsPinEntered = true;
			App.RootPage.SwitchTo<DashboardPage>(false);
			App.RootPage.CurrentLoginStatus = LoginStatus.LoggedIn;

			await PopupNavigation.Instance.PushAsync(new StreamShieldIntroductionPopup());

			if (App.IsDeviceRecording) App.ScreenRecordingAlert();
		}

		private void OnPinCreationRequested() {
			PinCreationRequested?.Invoke(this, new PinCreationEventArgs {
				CompletedAction = this.DoLogin,
				CreationForUsername = Username
			});
		}
	}

	public class PinCreationEventArgs {
		public string CreationForUsername { get; set; }
		public Action CompletedAction { get; set; }
	}
}
