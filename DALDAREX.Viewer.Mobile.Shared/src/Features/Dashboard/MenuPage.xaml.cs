/*
 * Code-behind for the side menu, bound to MenuPageViewModel, showing the login count and session
 * length as two sized circular progress views plus a biometric login switch. The circles are added
 * once, from SizeChanged or the first appearance, whichever finds a laid-out parent height and a
 * login count. Tap recognizers on the info buttons and circle containers are attached on appearing
 * and detached on disappearing, and each tap closes the menu before an explanatory alert. OpenMenu
 * and CloseMenu are the only way this page asks its host to show or hide it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Features.Alerts;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls.CircleProgress;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public partial class MenuPage : ContentPage
    {
        readonly MenuPageViewModel viewModel;
        readonly IAsyncMediator mediator;
        readonly IBiometric biometric;

        /// <summary>
        /// Cached recognizer instances; null until their property is first read.
        /// </summary>
        GestureRecognizer loginCountGestureRecognizer;
        GestureRecognizer sessionWindowGestureRecognizer;

        /// <summary>
        /// The recognizer is built on the first get and kept, so OnDisappearing removes the
        /// instance that OnAppearing added.
        /// </summary>
        protected GestureRecognizer LoginCountGestureRecognizer
        {
            get
            {
                return loginCountGestureRecognizer ?? (loginCountGestureRecognizer = new TapGestureRecognizer
                {
                    Command = new Command((x) =>
                    {
                        OnCloseMenu();
                        // CancelAction reopens the menu, so dismissing the alert returns the user
                        // to where they tapped.
                        mediator.ExecuteAsync(new ShowAlertViewCommand { Title = "Login Allowance", Message = "The Login Allowance feature is designed to accommodate the available bandwidth/Internet speeds at your school, to optimize end user viewing quality, and for best security practices. Your daily login allowance is set by your Preschool. Please contact your School’s administration for further information.", CancelAction = OnOpenMenu });
                    })
                });
            }
        }

        /// <summary>
        /// Cached the same way as the login-count recognizer, so removal matches what was added.
        /// </summary>
        protected GestureRecognizer SessionWindowGestureRecognizer
        {
            get
            {
                return sessionWindowGestureRecognizer ?? (sessionWindowGestureRecognizer = new TapGestureRecognizer
                {
                    Command = new Command((x) =>
                    {
                        OnCloseMenu();
                        mediator.ExecuteAsync(new ShowAlertViewCommand { Title = "Session Window", Message = "A Session Window is similar to an online banking session, your account will be timed out to assure no video feed is left unchecked in a public venue. Your allotted viewing time is set by your Preschool. Please contact your School’s administration for further information.", CancelAction = OnOpenMenu });
                    })
                });
            }
        }

        /// <summary>
        /// Set once both circle views exist; it stops AddCircleControls from adding a second pair.
        /// </summary>
        bool isInitialized;

        public MenuPage(MenuPageViewModel viewModel, IAsyncMediator mediator, IBiometric biometric)
        {
            this.mediator = mediator;
            this.biometric = biometric;

            this.viewModel = viewModel;

            InitializeComponent();

            BindingContext = viewModel;

            BackgroundColor = Colors.Purple;
			
            // Only iOS and Android get padding; other platforms keep the layout's own.
            if (Device.RuntimePlatform == Device.iOS)
            {
                rootLayout.Padding = new Thickness(20, 25, 20, 20);
            } else if (Device.RuntimePlatform == Device.Android)
            {
                rootLayout.Padding = new Thickness(20, 0, 20, 10);
            }

            // The dashboard hands on the user's state when it first shows and on each return, so
            // the login count follows the sessions counted meanwhile.
            MessagingCenter.Subscribe<DashboardPage, CurrentUserState>(this, MessageCenterKeys.UpdateUserLoginCount, (sender, state) =>
            {
                viewModel.OnAppearing();
                // Updates circles already present; before AddCircleControls has run there are
                // none, and only the view model changes.
                foreach (var loginCountView in loginCountContainer.Children.OfType<LoginCountCircularProgressView>())
                {
                    loginCountView.LoginCount = viewModel.LoginCount;
                }
            });

            // Wait for the circle containers to get a height so we can draw an appropriately
            // sized visual element
            SizeChanged += (sender, e) => {
                AddCircleControls();
            };
        }
        
        public EventHandler OpenMenu { get; set; }

        public EventHandler CloseMenu { get; set; }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Added on every appearance and removed in OnDisappearing, so the recognizers are
            // attached just once at a time.
            btnLoginAllowanceInfo.GestureRecognizers.Add(LoginCountGestureRecognizer);
            loginCountContainer.GestureRecognizers.Add(LoginCountGestureRecognizer);

            btnSessionWindowInfo.GestureRecognizers.Add(SessionWindowGestureRecognizer);
            sessionTimeLimitContainer.GestureRecognizers.Add(SessionWindowGestureRecognizer);

            viewModel.OnAppearing();

            // Covers the case where the page already had its size before appearing, so no later
            // SizeChanged would add the circles.
            if (!isInitialized)
            {
                AddCircleControls();
            }

            // The switch label and position come from the stored user state; with no state they
            // keep their previous values.
            if (App.CurrentUserState != null)
            {
                lblBioAuth.Text = "Use " + AppSettings.BiometricName + "?";
                swEnableBioAuth.IsToggled = App.CurrentUserState.IsBiometricAuthEnabled;
            }

            // The biometric settings are only ever made visible here; nothing on this page hides
            // them again.
            var bioAvailable = await biometric.IsAvailableAsync(false);
            if (bioAvailable)
            {
                vwBioAuthSettings.IsVisible = true;
            }
        }

        void AddCircleControls()
        {
            var parentView = loginCountContainer.ParentView;

            // Skipped until layout gives the parent a positive height and the view model has a
            // login count, since the circle size is derived from that height.
            if (isInitialized || parentView.Height <= 0 || string.IsNullOrEmpty(viewModel.LoginCount))
            {
                return;
            }

            // Width is about 160/427 of the parent height plus 4: a height of 427 gives 164, while
            // 250 gives round(93.68) + 4 = 98, then 93 after the small-screen reduction below.
            var width = Math.Round((parentView.Height * 160) / 427) + 4;
				
            if (parentView.Height <= 250)
            {
                width -= 5;
            }

            // InputTransparent lets taps on the circle reach the container's recognizer and open
            // the info alert.
            var loginCountView = new LoginCountCircularProgressView
            {
                WidthRequest = width,
                HeightRequest = width,
                LoginCount = viewModel.LoginCount,
                SessionLimit = viewModel.SessionLimit,
                InputTransparent = true
            };
			
            loginCountContainer.Children.Add(loginCountView);

            var sessionLengthView = new SessionLengthCircularProgressView
            {
                WidthRequest = width,
                HeightRequest = width,
                SessionLength = viewModel.SessionTime,
                InputTransparent = true
            };

            sessionTimeLimitContainer.Children.Add(sessionLengthView);

            isInitialized = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            btnLoginAllowanceInfo.GestureRecognizers.Remove(LoginCountGestureRecognizer);
            loginCountContainer.GestureRecognizers.Remove(LoginCountGestureRecognizer);

            btnSessionWindowInfo.GestureRecognizers.Remove(SessionWindowGestureRecognizer);
            sessionTimeLimitContainer.GestureRecognizers.Remove(SessionWindowGestureRecognizer);
        }

        void btnSupport_Clicked(object sender, EventArgs e)
        {
            OnCloseMenu();
            MessagingCenter.Send(this, MessageCenterKeys.OpenSupportMenu);
        }

        void HandleBioAuthEnabled(object sender, ToggledEventArgs e)
        {
            // Saves the switch position into the current user state as soon as it changes.
            var state = App.CurrentUserState;
            state.IsBiometricAuthEnabled = swEnableBioAuth.IsToggled;
            App.SaveCurrentUserState(state);
        }

        void OnOpenMenu()
        {
            // Passes a null EventArgs; nothing happens if no handler is attached.
            OpenMenu?.Invoke(this, null);
        }

        void OnCloseMenu()
        {
            CloseMenu?.Invoke(this, null);
        }
    }
}
