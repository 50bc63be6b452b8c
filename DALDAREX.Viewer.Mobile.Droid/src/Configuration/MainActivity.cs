/*
 * Android entry activity that initialises Xamarin.Forms and the current-activity plugin, builds a
 * dependency container with the Android storage and biometric services, and passes it to the
 * shared App. While the activity is started, it listens for screenshots and screen recordings on
 * the main executor and pushes them into App's static state and alerts. Pause and resume are
 * relayed through MessagingCenter so shared code can react to them.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using DALDAREX.Viewer.Mobile.Droid.PlatformServices;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Java.Util.Functions;
using Plugin.CurrentActivity;
using SimpleInjector;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DALDAREX.Viewer.Mobile.Droid.Configuration
{
    /// <summary>
    /// Starts Forms, registers the Android services, loads the shared App and reports pause, resume
    /// and screen captures and recordings to it.
    /// </summary>
    [Activity(Label = "DALDAREX Viewer", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Kept as fields so that OnStop unregisters the same instances that OnStart registered.
        /// </summary>
        private readonly ScreenCaptureCallback screenCaptureCallback = new ScreenCaptureCallback();
        private readonly ScreenRecordingCallback screenRecordingCallback = new ScreenRecordingCallback();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Registers this activity with the plugin, which is where Biometric later gets its
            // activity through CrossCurrentActivity.Current.Activity.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // The shared code lays out in density-independent units.
            var metrics = Resources.DisplayMetrics;
            // For example, 1080 px wide at density 2.625 gives 411.43, which the cast truncates to
            // 411.
            App.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            App.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);

            var container = new Container();
            // Both services are singletons, so every resolve returns the same storage and
            // biometric instance.
            container.Register<IKeyValueStorageService, KeyValueStorageService>(Lifestyle.Singleton);
            container.Register<IBiometric, Biometric>(Lifestyle.Singleton);

            LoadApplication(new App(container, new[] { typeof(App).Assembly }));
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Android reports captures only while the activity is visible.
            RegisterScreenCaptureCallback(MainExecutor, screenCaptureCallback);
            // Adding the callback returns the current state, so a recording that is already
            // running when the activity starts sets the flag at once, before any change is
            // reported.
            App.IsDeviceRecording = WindowManager.AddScreenRecordingCallback(MainExecutor, screenRecordingCallback) == (int)ScreenRecordingState.Visible;
        }

        protected override void OnResume()
        {
            base.OnResume();
            MessagingCenter.Send(this, MessageCenterKeys.AndroidOnResume);
        }

        protected override void OnPause()
        {
            base.OnPause();
            MessagingCenter.Send(this, MessageCenterKeys.AndroidOnPause);
        }

        protected override void OnStop()
        {
            // Unregistered before base.OnStop, so no capture or recording events reach the
            // callbacks while the activity is stopped.
            UnregisterScreenCaptureCallback(screenCaptureCallback);
            WindowManager.RemoveScreenRecordingCallback(screenRecordingCallback);
            base.OnStop();
        }

        private class ScreenCaptureCallback : Java.Lang.Object, IScreenCaptureCallback
        {
            // Runs on the main thread (the main executor).
            public async void OnScreenCaptured()
            {
                await App.ScreenshotAlert();
            }
        }

        private class ScreenRecordingCallback : Java.Lang.Object, IConsumer
        {
            // Receives the new recording state, boxed, on the main thread.
            public async void Accept(Java.Lang.Object state)
            {
                // The state arrives as a boxed Java Integer. The flag is rewritten on every
                // report, so it goes false again when recording stops, and the alert only fires on
                // the change to Visible.
                App.IsDeviceRecording = ((Java.Lang.Integer)state).IntValue() == (int)ScreenRecordingState.Visible;
                if (App.IsDeviceRecording)
                {
                    await App.ScreenRecordingAlert();
                }
            }
        }
    }
}
