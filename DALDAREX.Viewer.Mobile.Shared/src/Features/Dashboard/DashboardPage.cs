/*
 * Hosts the menu page as a popover master and the video player, wrapped in a navigation page, as
 * the detail, and meters a timed viewing session against the minutes in the current user state.
 * Messaging drives it: subscriptions added in OnAppearing and dropped in OnDisappearing start the
 * timer when the video content view asks, react to the app resuming, and note a logout. Each
 * one-second tick adds to currentSessionTimeSpan, submits session time once, broadcasts the time
 * remaining, and at zero ends the session and shows an expiry alert. isTimerRunning keeps a second
 * timer from starting while one is active.
 */
using System;
using DALDAREX.Viewer.Common.Features.SessionTime;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.Video;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public class DashboardPage : MasterDetailPage
    {
        readonly IAsyncMediator mediator;
        readonly StyledAlertView alertView;

        /// <summary>
        /// One second, not zero, is the idle value: resume logic tests for more than one second to
        /// tell whether a session has started, and every reset sets it back to one.
        /// </summary>
        TimeSpan currentSessionTimeSpan = TimeSpan.FromSeconds(1);

        bool isInitialized;
        bool isTimerRunning;
        bool userLoggedOut;
				

        public DashboardPage(IResolver resolver, IAsyncMediator mediator)
        {
            this.mediator = mediator;

            // With swiping off, the menu opens and closes only through the menu page's OpenMenu
            // and CloseMenu events wired below.
            IsGestureEnabled = false;
            var menuPage = resolver.Resolve<MenuPage>();
            var videoPlayerPage = resolver.Resolve<VideoPlayerPage>();

            menuPage.OpenMenu += (sender, e) => IsPresented = true;
            menuPage.CloseMenu += (sender, e) => IsPresented = false;

            Master = menuPage;
            Detail = new  BaseNavigationPage(videoPlayerPage);
            MasterBehavior = MasterBehavior.Popover;

            // The expiry alert is laid over the video player page's content.
            alertView = new StyledAlertView(videoPlayerPage.Content);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<VideoPlayerPageContentView>(this, MessageCenterKeys.BeginCountingSessionTime, (contentView) => BeginSessionTimer());
            MessagingCenter.Subscribe<RootPage>(this, MessageCenterKeys.AppResumed, (rootPage) => OnAppResumed());
            MessagingCenter.Subscribe<LogoutCommandHandler>(this, MessageCenterKeys.DoLogout, (x) => userLoggedOut = true);

            // Subscriptions are renewed on every appearance, but the login-count update is sent
            // only on the first.
            if (isInitialized)
            {
				return;
            }

            isInitialized = true;

            MessagingCenter.Send(this, MessageCenterKeys.UpdateUserLoginCount, App.CurrentUserState);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<VideoPlayerPageContentView>(this, MessageCenterKeys.BeginCountingSessionTime);
            MessagingCenter.Unsubscribe<RootPage>(this, MessageCenterKeys.AppResumed);
            MessagingCenter.Unsubscribe<LogoutCommandHandler>(this, MessageCenterKeys.DoLogout);
        }

        void OnAppResumed()
        {
            if (App.CurrentUserState is null)
            {
                return;
            }

            var currentUserState = App.CurrentUserState;

            // A counted session with elapsed time is ended on resume: SessionEnded is broadcast,
            // the stored result cleared and saved, and the counter reset. An uncounted one
            // restarts the timer, which stopped itself while the app was in the background.
            if (currentUserState.LastSessionCounted && currentSessionTimeSpan.TotalSeconds > 1)
            {
                MessagingCenter.Send(this, MessageCenterKeys.SessionEnded);

                currentUserState.LastSessionResult = string.Empty;
                App.SaveCurrentUserState(currentUserState);
                currentSessionTimeSpan = TimeSpan.FromSeconds(1);
            } else if (currentSessionTimeSpan.TotalSeconds > 1)
            {
                BeginSessionTimer();
            }

            MessagingCenter.Send(this, MessageCenterKeys.UpdateUserLoginCount, App.CurrentUserState);
        }

        void BeginSessionTimer()
        {
            if (isTimerRunning)
            {
                return;
            }

            isTimerRunning = true;
            userLoggedOut = false;

            // SessionTime is read as whole minutes, so "30" gives a 30-minute allowance.
            var usersAvailableSessionTime = TimeSpan.FromMinutes(Convert.ToInt32(App.CurrentUserState.SessionTime));

            // Returning true keeps the timer ticking; returning false stops it.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // Stopping here keeps currentSessionTimeSpan, so a later BeginSessionTimer
                // continues from the same count.
                if (App.IsAppBackgrounded || userLoggedOut)
                {
                    isTimerRunning = false;
                    return false;
                }
            
                currentSessionTimeSpan += TimeSpan.FromSeconds(1);
            
                // The count starts at one second and grows by one per tick, so this holds once per
                // session, on the fifteenth tick; SessionSeconds sends the seconds component, 16,
                // and the call is not awaited.
                if (currentSessionTimeSpan == TimeSpan.FromSeconds(16))
                {
                    var account = AccountService.GetAccount();
                    mediator.ExecuteAsync(new SubmitSessionTimeCommand { UserEmail = account.Username, SessionSeconds = currentSessionTimeSpan.Seconds }).ConfigureAwait(false);
                }
            
                // With a 30-minute allowance and the count at 30 seconds, 29 minutes 30 seconds is
                // broadcast.
                var timeRemaining = usersAvailableSessionTime - currentSessionTimeSpan;
                MessagingCenter.Send(this, MessageCenterKeys.SessionTimeDecremented, timeRemaining);

                // The exact-zero test works because the count moves in whole seconds toward a
                // whole-minute limit; with one minute it is met when the count reaches 60 seconds.
                if (timeRemaining.TotalSeconds == 0)
                {
                    // The menu is closed and the counter reset before the alert, whose OK button
                    // calls App.CheckStatus.
                    IsPresented = false;
                    currentSessionTimeSpan = TimeSpan.FromSeconds(1);

                    MessagingCenter.Send(this, MessageCenterKeys.SessionEnded);
            
                    alertView.Show("Session Expired", "You have reached your session time limit and have been logged out. Please login again to continue using the app.", "OK", () => App.CheckStatus());
                    isTimerRunning = false;
                    return false;
                }

                return true;
            });
        }
    }
}
