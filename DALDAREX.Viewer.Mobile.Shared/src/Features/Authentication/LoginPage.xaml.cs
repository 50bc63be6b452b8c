/*
 * Code-behind for the login screen that binds the page to its LoginViewModel and shows the PIN
 * page when the view model asks for one. While the page is visible, alert messages are routed into
 * an in-page alert view. Back presses are swallowed, and the remember-me control, forgot-password
 * link and register button are wired here.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Alerts;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.Register;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication {
	public partial class LoginPage : BaseContentPage {

		readonly IResolver resolver;
		readonly StyledAlertView alertView;
		readonly LoginViewModel viewModel;

		public LoginPage(LoginViewModel viewModel, IResolver resolver) {
			this.viewModel = viewModel;
			this.resolver = resolver;

			InitializeComponent();
			BackgroundColor = Colors.DarkPurple;
			NavigationPage.SetHasNavigationBar(this, false);
			BindingContext = viewModel;

			// Built from the content that InitializeComponent has just loaded, so this line must
			// follow that call.
			this.alertView = new StyledAlertView(this.Content);

			viewModel.PinCreationRequested += (sender, e) => {
				this.ShowPinCreationScreen(e);
			};

			btnRememberMe.GestureRecognizers.Add(new TapGestureRecognizer() {
				Command = new Command(this.ToggleRememberMe)
			});
		}

		/// <summary>
		/// Returning true consumes the hardware back press, so the user cannot leave the login
		/// screen that way.
		/// </summary>
		protected override bool OnBackButtonPressed() => true;

		/// <summary>
		/// Resolves a fresh PinPage for the username and, once the PIN is created, runs the view
		/// model's completion action, which logs in.
		/// </summary>
		private async void ShowPinCreationScreen(PinCreationEventArgs e) {
			var pinPage = resolver.Resolve<PinPage>();
			pinPage.SetIsSettingPin(e.CreationForUsername);
			pinPage.PinCreated += (sender, args) => {
				e.CompletedAction.Invoke();
			};

			await Navigation.PushModalAsync(pinPage, false);
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			// Alerts can arrive from other threads, so they are shown on the main thread. The
			// subscription is made on each appearance and removed in OnDisappearing.
			MessagingCenter.Subscribe<ShowAlertViewCommandHandler, ShowAlertViewCommand>(this, MessageCenterKeys.ShowAlertView, (sender, command) => {
				Device.BeginInvokeOnMainThread(() => {
					this.alertView.Show(command.Title, command.Message, command.CancelTitle, command.CancelAction);
				});
			}, null);
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<ShowAlertViewCommandHandler, ShowAlertViewCommand>(this, MessageCenterKeys.ShowAlertView);
		}

		/// <summary>
		/// Flipping the view-model property updates the bound control through its change
		/// notification.
		/// </summary>
		private void ToggleRememberMe() {
			viewModel.RememberMe = !viewModel.RememberMe;
		}

		async void btnForgotPassword_Clicked(object sender, EventArgs e) {
			await Browser.OpenAsync("https://api.streamviewer.example/app/forgot-password", BrowserLaunchMode.SystemPreferred);
		}

		async void btnRegister_Clicked(object sender, EventArgs e) {
			await Navigation.PushAsync(resolver.Resolve<RegisterStartPage>());
		}
	}
}
