/*
 * Decides which page the user sees by asking the mediator first for forced-update status and then
 * for login status, comparing the latter with the last status it saw. Only one modal page is kept
 * on top, swapped by SwitchTo and exposed through the static CurrentPage. When logged in and the
 * authentication timeout has passed, the stored RememberMe flag chooses between logging out and
 * asking for the PIN. CheckStatus starts from the constructor without being awaited.
 */
using DALDAREX.Viewer.Common.Features.MobileConfiguration;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Dashboard;
using DALDAREX.Viewer.Mobile.Shared.Features.MobileConfiguration;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Resolver;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Navigation
{
    public partial class RootPage : ContentPage
    {
        private readonly IAsyncMediator mediator;
        private readonly IResolver resolver;
        private readonly IKeyValueStorageService storageService;
        /// <summary>
        /// Static, so it is shared by all RootPage instances; null until the first switch, which
        /// tells SwitchTo there is nothing to pop yet.
        /// </summary>
        private static Page currentPage;
        /// <summary>
        /// Starts null, so on the first check any non-null login result counts as a change and a
        /// page is switched in.
        /// </summary>
        public LoginStatus? CurrentLoginStatus { get; set; }

        public static Page CurrentPage
        {
            get { return currentPage; }
        }
        public RootPage(IAsyncMediator mediator, IResolver resolver, IKeyValueStorageService storageService)
        {
            this.resolver = resolver;
            this.mediator = mediator;
            this.storageService = storageService;

            InitializeComponent();
            CheckStatus();

        }
        public async void CheckStatus()
        {
            VersionTracking.Track();

            var updateResult = await mediator.ExecuteAsync(new MobileUpdateStatusCommand(new MobileUpdateStatusRequest
            {
                Platform = Device.RuntimePlatform,
                Version = VersionTracking.CurrentVersion
            }));
            
            // A null update result or response counts as no forced update.
            if (updateResult?.Result?.ForcedUpdateRequired == true)
            {
                // Display the forced update page and return
                await Navigation.PushModalAsync(resolver.Resolve<ForcedUpdatePage>(), false);
                return;
            }

            var loginStatus = await mediator.ExecuteAsync(new GetLoginStatusCommand());
            var timeoutReached = AuthenticationTimeoutReached();
            // TryParse leaves rememberMe false for a missing or non-boolean value, which leads to
            // the logout path.
            bool.TryParse(this.storageService.GetByKey(StorageKeys.RememberMe), out var rememberMe);

            // If the status hasnt changed, do nothing unless logged in, the pin page isnt displayed and the timeout was reached.
            if (loginStatus.Result == CurrentLoginStatus)
            {
                // The PIN check is skipped while PinPage is the topmost modal page, so the PIN is not
                // asked for twice.
                if (CurrentLoginStatus == LoginStatus.LoggedIn && Navigation.ModalStack.LastOrDefault()?.GetType() != typeof(PinPage) && timeoutReached)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigateBasedOnRememberMe(rememberMe);
                    });
                }
                else
                    App.IsPinEntered = true;
                return;
            }

            // Stored before switching so later checks with the same status take the early-return
            // branch above.
            CurrentLoginStatus = loginStatus.Result;

            if (CurrentLoginStatus == LoginStatus.LoggedIn)
            {
                SwitchTo<DashboardPage>(false);
                // The timeout check is queued on the main thread after the dashboard switch.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (timeoutReached)
                        await NavigateBasedOnRememberMe(rememberMe);
                });
            }
                
            else
            {
                SwitchTo<LoginPage>(true);
            }
            return;
        }
        private async Task NavigateBasedOnRememberMe(bool rememberMe)
        {
            // Without remember-me the session is ended; with it, PinPage is pushed modally over
            // whatever is on top.
            if (!rememberMe)
            {
                await this.mediator.ExecuteAsync(new LogoutCommand());
            }
            else
            {
                await Navigation.PushModalAsync(this.resolver.Resolve<PinPage>(), false);
            }
        }
        public void SwitchTo<T>(bool isNavigation) where T : Page
        {
            Device.BeginInvokeOnMainThread(async() =>
            {
                // Pops the top modal page, expected to be the one the previous switch pushed.
                if (currentPage != null)
                    await Navigation.PopModalAsync(false);
                
                currentPage = resolver.Resolve<T>();
                // Wrapping in BaseNavigationPage gives the page a navigation stack; currentPage
                // still holds the unwrapped page.
                await Navigation.PushModalAsync(isNavigation ? new BaseNavigationPage(currentPage) : currentPage, false);
            });
        }
        private bool AuthenticationTimeoutReached()
        {
            // No background timestamp counts as timed out.
            if (App.AppBackgrounded == null)
                return true;

            // Backgrounded 90 seconds ago gives false; 120 seconds or more gives true.
            return (DateTime.Now - App.AppBackgrounded.Value).TotalSeconds >= 120;
        }
    }
}
