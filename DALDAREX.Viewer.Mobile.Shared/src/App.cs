/*
 * Sets up and holds the shared app state. The constructor configures the SimpleInjector container,
 * then resolves the mediator, storage, logger and root page, follows internet access, and listens
 * for logout messages. Static properties carry state that other code reads and writes. The current
 * user state is kept in a static field, saved as JSON in key-value storage, and loaded back lazily
 * under a lock. Lifecycle overrides clear the cached user on sleep and make the root page recheck
 * status on resume, except on iOS while biometrics is flagged. A screenshot shows a popup, puts
 * the device on hold, and logs out a logged-in user before sending a screen-shield notice.
 */
using Envoc.Core.Common.Commands;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using DALDAREX.MobileViewer.Shared.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Common.Features.Clients;
using DALDAREX.Viewer.Mobile.Shared.Configuration;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.ScreenShield;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Logging;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.Services;
using Rg.Plugins.Popup.Services;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

public class App : Application
{
    private static readonly object locker = new object();
    private static IAsyncMediator mediator;
    private static CurrentUserState currentUserState;
    private static IKeyValueStorageService storageService;

    public static bool IsDeviceOnHold { get; set; }

    public static bool IsDeviceRecording { get; set; }

    public static string SelectedCamera { get; set; }

    public App(Container container, IEnumerable<Assembly> assemblies)
    {
        Container = container;

        // Registrations are made here, before any of the GetInstance calls below need them.
        SharedSimpleInjectorConfiguration.Configure(container, assemblies);

        AutoMapperConfiguration.Configure();

        // These static fields are set only here, so static members such as ScreenshotAlert and
        // SaveCurrentUserState depend on an App instance having been built first.
        mediator = container.GetInstance<IAsyncMediator>();
        storageService = container.GetInstance<IKeyValueStorageService>();
        // Starts from the current network access and follows each change.
        IsConnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
        Connectivity.ConnectivityChanged += (sender, args) =>
        {
            IsConnected = args.NetworkAccess == NetworkAccess.Internet;
        };

        // The handler calls the instance Logout, which clears the cached user and rechecks the
        // root page.
        MessagingCenter.Subscribe<LogoutCommandHandler>(this, MessageCenterKeys.DoLogout, x =>
        {
            Logout();
        }, null);

        Logger = container.GetInstance<ILogger>();

        var rootPage = container.GetInstance<RootPage>();
        RootPage = rootPage;

        // The same RootPage instance is both the visible page and the target of every static
        // CheckStatus and DisplayAlert call.
        MainPage = rootPage;
    }

    public static ILogger Logger { get; private set; }

    public static int ScreenWidth { get; set; }

    public static int ScreenHeight { get; set; }

    public static List<Camera> AvailableStreams { get; set; }

    public static Container Container { get; set; }

    public static bool IsConnected { get; set; }

    public static bool IsUsingBiometrics { get; set; }

    public static RootPage RootPage { get; set; }

    public static bool IsPinEntered { get; set; }

    public static DateTime? AppBackgrounded { get; set; }

    public static bool IsAppBackgrounded { get; private set; }

    public static bool IsUsingFaceId { get; set; }

    public static string Name => "DALDAREX.Viewer";

    public static List<Client> AllClients { get; set; }

    #region Alert 

    public static void ShowDialog(string title, string message, string cancel, Action cancelAction = null)
    {
        Device.BeginInvokeOnMainThread(async () =>
        {
            await RootPage.DisplayAlert(title, message, cancel);
            cancelAction?.Invoke();
        });
    }

    /// <summary>
    /// The popup and the hold flag apply to every user, but only a logged-in user goes on to the
    /// logout and notification steps.
    /// </summary>
    public static async Task ScreenshotAlert()
    {
        await PopupHelper.ShowScreenshotPopup();

        IsDeviceOnHold = true;

        if (App.RootPage is null || !App.RootPage.CurrentLoginStatus.HasValue || App.RootPage.CurrentLoginStatus.Value != LoginStatus.LoggedIn)
        {
            return;
        }

        // Username and center are read before the logout command runs, so they come from the
        // session that is being ended.
        var sendScreenshotNotification = new SendScreenShieldCommand
        {
            UserName = AccountService.GetAccount().Username,
            CenterName = App.CurrentUserState.Center,
        };

        await mediator.ExecuteAsync(new LogoutCommand());
        // After the logout command, the root page is refreshed so it shows the logged-out state.
        App.RootPage.CheckStatus();

        await mediator.ExecuteAsync(sendScreenshotNotification);
    }

    #endregion

    #region 

    /// <summary>
    /// The in-memory copy is updated first, and then the JSON is written under the same lock that
    /// the getter uses to load it.
    /// </summary>
    public static void SaveCurrentUserState(CurrentUserState currentUserState)
    {
        App.currentUserState = currentUserState;

        lock (locker)
        {
            storageService.Store(StorageKeys.CurrentUser, JsonConvert.SerializeObject(currentUserState));
        }
    }

    public static void CheckStatus()
    {
        RootPage.CheckStatus();
    }

    public static CurrentUserState CurrentUserState
    {
        get
        {
            // Storage is read only while nothing is cached. If the stored JSON is null or empty,
            // the getter returns null and caches nothing, so the next read checks storage again.
            if (currentUserState == null)
            {
                lock (locker)
                {
                    var json =  storageService.GetByKey(StorageKeys.CurrentUser);
                    if (string.IsNullOrEmpty(json))
                    {
                        return null;
                    }
                    currentUserState = JsonConvert.DeserializeObject<CurrentUserState>(json);
                }
            }
            return currentUserState;
        }
    }

    /// <summary>
    /// This clears only the in-memory copy, and CheckStatus then decides which page to show.
    /// </summary>
    public void Logout()
    {
        currentUserState = null;
        RootPage.CheckStatus();
    }

    protected override void OnSleep()
    {
        // While a biometric check is flagged on iOS, sleep leaves the cached user and background
        // flags alone. The next OnResume clears the flag.
        if (IsUsingBiometrics && Device.RuntimePlatform == Device.iOS)
        {
            return;
        }

        // Dropping the cache makes the next CurrentUserState read reload from storage. The
        // timestamp records when the app left the foreground.
        currentUserState = null;

        AppBackgrounded = DateTime.Now;

        IsAppBackgrounded = true;

    }

    protected override void OnResume()
    {
        if (IsUsingBiometrics && Device.RuntimePlatform == Device.iOS)
        {
            IsUsingBiometrics = false;
            return;
        }

        // The PIN and background flags are reset before CheckStatus, so the root page sees the
        // reset values and the AppResumed subscribers run afterwards.
        IsPinEntered = false;
        IsAppBackgrounded = false;

        RootPage.CheckStatus();
        MessagingCenter.Send(RootPage, MessageCenterKeys.AppResumed);
    }

    protected override void OnStart()
    {
        IsAppBackgrounded = false;
    }

    public static async Task ScreenRecordingAlert()
    {
        // A recording only shows a popup to a logged-in user. It sets no hold and does not log
        // out.
        if (App.RootPage != null && App.RootPage.CurrentLoginStatus.HasValue && App.RootPage.CurrentLoginStatus.Value == LoginStatus.LoggedIn)
        {
            await PopupHelper.ShowScreenRecordingPopup();
        }
    }

    public static async Task DismissAlert()
    {
        // Popups are popped with animation, and only when the stack is not empty.
        if (PopupNavigation.Instance.PopupStack.Any())
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }

    #endregion
}
