/*
 * Hosts the camera selection step of registration around a SelectCamerasViewModel. SetRegistration
 * hands the registration command to the view model, which starts loading cameras. While visible,
 * the page drops search bar focus on every camera selection message and listens for the view
 * model's RegistrationComplete event; OnDisappearing removes both, so a hidden page reacts to
 * neither. Completion shows a success alert whose button returns to the root page.
 */
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
	public partial class SelectCamerasPage : BaseContentPage
	{
		private readonly SelectCamerasViewModel viewModel;
		private readonly StyledAlertView alertView;

		public SelectCamerasPage(SelectCamerasViewModel viewModel)
		{
			InitializeComponent();

			BindingContext = viewModel;

			this.viewModel = viewModel;

            // Content is filled by InitializeComponent, so the alert is built only after that call
            // has run.
            alertView = new StyledAlertView(Content);
		}

		protected override void OnAppearing()
		{
			MessagingCenter.Subscribe<CameraViewModel, CameraViewModel>(this, MessageCenterKeys.CameraSelectionChanged, (sender, selectedCamera) =>
			{
				SearchBar.Unfocus();
			});

			viewModel.RegistrationComplete += RegistrationComplete;

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			MessagingCenter.Unsubscribe<CameraViewModel, CameraViewModel>(this, MessageCenterKeys.CameraSelectionChanged);

			viewModel.RegistrationComplete -= RegistrationComplete;

			base.OnDisappearing();
		}

		public void SetRegistration(RegisterUserCommand registration)
		{
			viewModel.RegisterUserCommand = registration;
		}

		private void RegistrationComplete(object sender, EventArgs e)
		{
			alertView.Show("Success!", "Your account is now being processed and pending approval. You will receive an authorization email once setup is complete!\n\n*Please note: Account setup and approval can take up to 1-2 business day(s).", "Awesome!", GoToLogin);
		}

		/// <summary>
		/// Pops every page above the root without animation, leaving the registration flow in one
		/// step.
		/// </summary>
		private async void GoToLogin()
		{
			await Navigation.PopToRootAsync(animated: false);
		}
	}
}
