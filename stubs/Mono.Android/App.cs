// Plain stand-in of the Android device's APIs (Android.App, Android.Content, Android.Content.Res,
// Android.Content.PM, Android.Preferences, Android.OS, Android.Util, Android.Net) for running the
// app off a device: one activity on one phone, with simple state and no drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware.Biometrics;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Util.Concurrent;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class ActionBar : Java.Lang.Object
    {
        public bool IsShowing { get; private set; } = true;
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
    }

    public class Application : Context
    {
        // The one running activity stands in for the application context.
        public static Context Context => Activity.Current;

        // The device's data folder: DEVICE_DATA, else a folder under the system temp folder.
        public static string DataFolder
        {
            get
            {
                var folder = System.Environment.GetEnvironmentVariable("DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.GetTempPath(), "daldarex-device");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    public class Activity : Context
    {
        public enum LifecycleStage { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

        public interface IScreenCaptureCallback
        {
            void OnScreenCaptured();
        }

        readonly List<(IExecutor Executor, IScreenCaptureCallback Callback)> captureCallbacks = new List<(IExecutor, IScreenCaptureCallback)>();
        ScreenOrientation requestedOrientation = ScreenOrientation.Unspecified;

        public static Activity Current { get; private set; }
        public LifecycleStage Stage { get; private set; }
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager => PhoneWindowManager.Instance;
        public ActionBar ActionBar { get; } = new ActionBar();
        public View ContentView { get; private set; }
        public bool IsFinishing { get; private set; }

        // Which way the phone is held; the screen follows it unless RequestedOrientation locks it.
        public Orientation PhysicalOrientation { get; private set; } = Orientation.Portrait;

        public ScreenOrientation RequestedOrientation
        {
            get => requestedOrientation;
            set
            {
                requestedOrientation = value;
                if (Stage != LifecycleStage.Initialized && Stage != LifecycleStage.Destroyed)
                {
                    // Like Android, the screen turns after the current work, not inside the setter.
                    MainLoop.Post(UpdateScreenOrientation);
                }
            }
        }

        public void SetContentView(View view)
        {
            ContentView?.DispatchDetachedFromWindow();
            ContentView = view;
            view.DispatchAttachedToWindow();
            LayoutContent();
        }

        /// <summary>
        /// There is no permission check here: Android requires the DETECT_SCREEN_CAPTURE permission
        /// for this call and throws a SecurityException without it.
        /// </summary>
        public void RegisterScreenCaptureCallback(IExecutor executor, IScreenCaptureCallback callback) => captureCallbacks.Add((executor, callback));

        public void UnregisterScreenCaptureCallback(IScreenCaptureCallback callback)
        {
            captureCallbacks.RemoveAll(c => c.Callback == callback);
        }

        /// <summary>
        /// This always moves the task back, even for an activity that is not a root launcher one,
        /// where Android finishes the activity instead.
        /// </summary>
        public virtual void OnBackPressed()
        {
            // Android 12 and later send a root launcher activity to the background on Back.
            MoveTaskToBack(true);
        }

        /// <summary>
        /// The stub ignores nonRoot, always returns true, and pauses and stops at once; Android
        /// returns false when nonRoot is false and the activity is not the task's root, and runs
        /// the lifecycle later.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            DoPause();
            DoStop();
            return true;
        }

        public void Finish()
        {
            IsFinishing = true;
            MainLoop.Post(() =>
            {
                DoPause();
                DoStop();
                DoDestroy();
            });
        }

        /// <summary>
        /// Nothing requires overrides to call these empty bases, unlike Android, which throws
        /// SuperNotCalledException when an override of these lifecycle methods skips the base call.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }

        // What the OS does to the activity. Each call runs on the main loop and returns when done.
        public void Launch(Bundle savedInstanceState = null) => MainLoop.Invoke(() =>
        {
            DoCreate(savedInstanceState);
            DoStart();
            DoResume();
        });

        // Home button or another app: pause and stop. Back to the app: restart, start and resume.
        public void MoveToBackground() => MainLoop.Invoke(() =>
        {
            DoPause();
            DoStop();
        });

        public void MoveToForeground() => MainLoop.Invoke(() =>
        {
            if (Stage == LifecycleStage.Stopped)
            {
                OnRestart();
            }
            DoStart();
            DoResume();
        });

        public void PressBack() => MainLoop.Invoke(OnBackPressed);

        // Turns the phone. Returns whether the screen now shows that orientation (false while the
        // activity locks the other one).
        public bool Rotate(Orientation physical) => MainLoop.Invoke(() =>
        {
            PhysicalOrientation = physical;
            UpdateScreenOrientation();
            return Resources.Configuration.Orientation == physical;
        });

        // The OS saw a screen capture: registered callbacks run while the activity is visible.
        public bool ReportScreenCapture() => MainLoop.Invoke(() =>
        {
            if (Stage != LifecycleStage.Started && Stage != LifecycleStage.Resumed && Stage != LifecycleStage.Paused)
            {
                return false;
            }
            foreach (var (executor, callback) in captureCallbacks.ToList())
            {
                executor.Execute(new Java.Lang.Runnable(callback.OnScreenCaptured));
            }
            return captureCallbacks.Count > 0;
        });

        void DoCreate(Bundle savedInstanceState)
        {
            if (Stage != LifecycleStage.Initialized)
            {
                return;
            }
            Current = this;
            Stage = LifecycleStage.Created;
            OnCreate(savedInstanceState);
        }

        void DoStart()
        {
            if (Stage != LifecycleStage.Created && Stage != LifecycleStage.Stopped)
            {
                return;
            }
            OnStart();
            Stage = LifecycleStage.Started;
        }

        void DoResume()
        {
            if (Stage != LifecycleStage.Started && Stage != LifecycleStage.Paused)
            {
                return;
            }
            OnResume();
            Stage = LifecycleStage.Resumed;
            if (ContentView != null)
            {
                ContentView.Visibility = ViewStates.Visible;
            }
        }

        void DoPause()
        {
            if (Stage != LifecycleStage.Resumed)
            {
                return;
            }
            OnPause();
            Stage = LifecycleStage.Paused;
        }

        void DoStop()
        {
            if (Stage != LifecycleStage.Paused && Stage != LifecycleStage.Started)
            {
                return;
            }
            // A biometric prompt does not outlive the app going to the background.
            BiometricPrompt.Showing?.CancelBySystem();
            OnStop();
            Stage = LifecycleStage.Stopped;
            // The stub sets the content view's own Visibility on stop and on resume; Android
            // leaves that property as it is and hides only the window.
            if (ContentView != null)
            {
                ContentView.Visibility = ViewStates.Invisible;
            }
        }

        void DoDestroy()
        {
            if (Stage == LifecycleStage.Destroyed)
            {
                return;
            }
            OnDestroy();
            Stage = LifecycleStage.Destroyed;
            ContentView?.DispatchDetachedFromWindow();
        }

        Orientation TargetOrientation()
        {
            switch (requestedOrientation)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.ReversePortrait:
                case ScreenOrientation.SensorPortrait:
                case ScreenOrientation.UserPortrait:
                    return Orientation.Portrait;
                case ScreenOrientation.Landscape:
                case ScreenOrientation.ReverseLandscape:
                case ScreenOrientation.SensorLandscape:
                case ScreenOrientation.UserLandscape:
                    return Orientation.Landscape;
                case ScreenOrientation.Nosensor:
                case ScreenOrientation.Locked:
                    return Resources.Configuration.Orientation;
                // User, FullUser and Behind follow the phone here as Sensor does; Android applies
                // the user's rotation lock for User and FullUser and takes the orientation of the
                // activity below for Behind.
                default:
                    return PhysicalOrientation;
            }
        }

        void UpdateScreenOrientation()
        {
            var target = TargetOrientation();
            if (Stage == LifecycleStage.Destroyed || target == Resources.Configuration.Orientation)
            {
                return;
            }

            // Resources first, then the activity, then every view, then a layout pass at the new size.
            var config = Resources.ApplyOrientation(target);
            // The running activity is always notified here; Android does so only when its
            // configChanges lists the changes, and otherwise destroys and recreates the activity.
            OnConfigurationChanged(config);
            ContentView?.DispatchConfigurationChanged(config);
            LayoutContent();
        }

        void LayoutContent()
        {
            var metrics = Resources.DisplayMetrics;
            ContentView?.Measure(View.MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, MeasureSpecMode.Exactly));
            ContentView?.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }
    }
}

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public enum DialogButtonType { Neutral = -3, Negative = -2, Positive = -1 }

    public interface IDialogInterface
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }

        bool Contains(string key);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        void Apply();

        bool Commit();
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string BiometricService = "biometric";

        static readonly Lazy<string> ManifestPackage = new Lazy<string>(() =>
        {
            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(manifest) ? (string)XDocument.Load(manifest).Root?.Attribute("package") ?? "app" : "app";
        });

        public virtual string PackageName => ManifestPackage.Value;
        public virtual Resources Resources => Resources.System;
        /// <summary>
        /// This returns the same context; on Android it is the single application-wide context, not
        /// the activity.
        /// </summary>
        public virtual Context ApplicationContext => this;
        public virtual IExecutor MainExecutor => MainLoopExecutor.Instance;
        /// <summary>
        /// Only the biometric name gives a service here, a new manager on each call; Android also
        /// serves its other system services by name, where this returns null.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name == BiometricService ? new BiometricManager() : null;
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferencesFile.Open(name);
    }

    sealed class MainLoopExecutor : Java.Lang.Object, IExecutor
    {
        public static readonly MainLoopExecutor Instance = new MainLoopExecutor();
        public void Execute(Java.Lang.IRunnable command) => MainLoop.Post(command.Run);
    }

    // A preferences file kept as JSON in the device's data folder, written at once on Apply.
    sealed class SharedPreferencesFile : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly Dictionary<string, SharedPreferencesFile> Files = new Dictionary<string, SharedPreferencesFile>();
        readonly string name;
        readonly List<Action<Dictionary<string, string>>> pending = new List<Action<Dictionary<string, string>>>();

        SharedPreferencesFile(string name)
        {
            this.name = name;
        }

        string FilePath => Path.Combine(Android.App.Application.DataFolder, "shared_prefs", name + ".json");

        public static SharedPreferencesFile Open(string name)
        {
            lock (Files)
            {
                if (!Files.TryGetValue(name, out var file))
                {
                    Files[name] = file = new SharedPreferencesFile(name);
                }
                return file;
            }
        }

        public IDictionary<string, object> All => Read().ToDictionary(p => p.Key, p => (object)p.Value);
        public bool Contains(string key) => Read().ContainsKey(key);
        public string GetString(string key, string defValue) => Read().TryGetValue(key, out var value) ? value : defValue;
        /// <summary>
        /// Every Edit returns this same object, so changes pending from all editors are pooled and
        /// written by whichever Apply or Commit comes next; Android gives each Edit its own editor.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) => Add(v => v[key] = value);
        public ISharedPreferencesEditor Remove(string key) => Add(v => v.Remove(key));
        public ISharedPreferencesEditor Clear() => Add(v => v.Clear());
        /// <summary>
        /// Android's Apply writes the file in the background and returns before it is done.
        /// </summary>
        public void Apply() => Commit();

        public bool Commit()
        {
            lock (this)
            {
                var values = Read();
                // Changes run in call order, so a Clear after a PutString removes that value;
                // Android always applies Clear first, whatever the order of calls.
                pending.ForEach(change => change(values));
                pending.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        ISharedPreferencesEditor Add(Action<Dictionary<string, string>> change)
        {
            lock (this)
            {
                pending.Add(change);
            }
            return this;
        }

        Dictionary<string, string> Read()
        {
            lock (this)
            {
                // The file is read again on every call; Android loads it once and answers later
                // reads from memory.
                return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
            }
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }

        public Configuration(Configuration other)
        {
            Orientation = other.Orientation;
            ScreenWidthDp = other.ScreenWidthDp;
            ScreenHeightDp = other.ScreenHeightDp;
            DensityDpi = other.DensityDpi;
        }

        public Orientation Orientation { get; set; }
        public int ScreenWidthDp { get; set; }
        public int ScreenHeightDp { get; set; }
        public int DensityDpi { get; set; }
    }

    public class Resources : Java.Lang.Object
    {
        // The phone: 1080 x 1920 pixels at density 3, so 360 x 640 dp in portrait.
        public static Resources System { get; } = new Resources();

        Resources()
        {
            Configuration = new Configuration { Orientation = Orientation.Portrait, ScreenWidthDp = 360, ScreenHeightDp = 640, DensityDpi = 480 };
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; private set; }

        internal Configuration ApplyOrientation(Orientation orientation)
        {
            var m = DisplayMetrics;
            var longSide = Math.Max(m.WidthPixels, m.HeightPixels);
            var shortSide = Math.Min(m.WidthPixels, m.HeightPixels);
            m.WidthPixels = orientation == Orientation.Landscape ? longSide : shortSide;
            m.HeightPixels = orientation == Orientation.Landscape ? shortSide : longSide;
            Configuration = new Configuration(Configuration)
            {
                Orientation = orientation,
                ScreenWidthDp = (int)(m.WidthPixels / m.Density),
                ScreenHeightDp = (int)(m.HeightPixels / m.Density)
            };
            return Configuration;
        }

        public sealed class NotFoundException : global::System.Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, ReverseLandscape = 8, ReversePortrait = 9, FullSensor = 10, UserLandscape = 11, UserPortrait = 12, FullUser = 13, Locked = 14 }

    [Flags]
    public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048 }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public event EventHandler CancelEvent;

        public void Cancel()
        {
            if (IsCanceled)
            {
                return;
            }
            IsCanceled = true;
            CancelEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
        public int DensityDpi { get; set; } = 480;
        public float ScaledDensity { get; set; } = 3f;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public string Scheme
        {
            get
            {
                var colon = text.IndexOf(':');
                return colon > 0 ? text.Substring(0, colon) : null;
            }
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));
        public override string ToString() => text;
    }
}
