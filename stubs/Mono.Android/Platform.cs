// Plain stand-in of the Xamarin.Forms Android platform (Forms.Init, FormsAppCompatActivity,
// Platform) for running the app off a device: platform services on the main loop, pages shown
// and laid out at the display's size, custom renderers created for the elements that have one,
// modal and NavigationPage navigation with appearing and disappearing, and alerts kept as state.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices(activity);
            Device.Info = new Platform.Android.AndroidDeviceInfo(activity);
            // Every device is a phone in this stub, while Xamarin.Forms on Android sets Tablet
            // when the smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            DependencyService.Register<IDeserializer, Platform.Android.PropertiesDeserializer>();
            if (!IsInitialized)
            {
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using AContext = global::Android.Content.Context;
    using AView = global::Android.Views.View;
    using AViewGroup = global::Android.Views.ViewGroup;
    using Configuration = global::Android.Content.Res.Configuration;

    public class FormsAppCompatActivity : Activity
    {
        Application application;
        bool sleeping;

        public Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
            Platform?.Dispose();
            Platform = new Platform(this, application);
            SetContentView(Platform.RootView);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Platform.SetPage(application.MainPage);
                }
            };
            Platform.SetPage(application.MainPage);
            application.SendStart();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The first resume follows the start sent by LoadApplication.
            if (sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        protected override void OnDestroy()
        {
            Platform?.Dispose();
            base.OnDestroy();
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            (Device.Info as AndroidDeviceInfo)?.Refresh();
        }

        public override void OnBackPressed()
        {
            if (Platform?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }
    }

    // An alert a page asked for (Page.DisplayAlert), until it is answered.
    public sealed class AlertRequest
    {
        readonly Platform platform;
        readonly AlertArguments arguments;

        internal AlertRequest(Platform platform, Page page, AlertArguments arguments)
        {
            this.platform = platform;
            this.arguments = arguments;
            Page = page;
        }

        public Page Page { get; }
        public string Title => arguments.Title;
        public string Message => arguments.Message;
        public string Accept => arguments.Accept;
        public string Cancel => arguments.Cancel;

        // True for the accept button, false for cancel (or Back).
        public void Answer(bool accept) => MainLoop.Invoke(() =>
        {
            if (platform.RemoveAlert(this))
            {
                arguments.SetResult(accept);
            }
        });
    }

    // Shows Application.MainPage and the modal pages pushed over it.
    public class Platform : INavigation, IPlatform, IDisposable
    {
        static readonly Dictionary<VisualElement, IVisualElementRenderer> RendererMap = new Dictionary<VisualElement, IVisualElementRenderer>();
        readonly Activity activity;
        readonly List<Page> modalStack = new List<Page>();
        readonly List<AlertRequest> alerts = new List<AlertRequest>();
        readonly Dictionary<Page, PageContainer> containers = new Dictionary<Page, PageContainer>();
        readonly Dictionary<NavigationPage, Page> shownInNavigation = new Dictionary<NavigationPage, Page>();
        readonly HashSet<FlyoutPage> flyoutPages = new HashSet<FlyoutPage>();

        internal Platform(Activity activity, Application application)
        {
            this.activity = activity;
            Current = this;
            RootView = new PlatformRootView(activity, this);
            application.NavigationProxy.Inner = this;
            // An alert is only queued here until something calls Answer on it. Xamarin.Forms on
            // Android opens an AlertDialog and completes DisplayAlert when a button is pressed.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, arguments) =>
            {
                lock (alerts)
                {
                    alerts.Add(new AlertRequest(this, page, arguments));
                }
            });
        }

        public static Platform Current { get; private set; }
        public AViewGroup RootView { get; }
        public Page Page { get; private set; }
        public IReadOnlyList<Page> ModalStack => modalStack.ToList();
        public Page TopPage => modalStack.LastOrDefault() ?? Page;

        public IReadOnlyList<AlertRequest> Alerts
        {
            get
            {
                lock (alerts)
                {
                    return alerts.ToList();
                }
            }
        }

        IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

        public static IVisualElementRenderer GetRenderer(VisualElement element) => element != null && RendererMap.TryGetValue(element, out var renderer) ? renderer : null;

        public static void SetRenderer(VisualElement element, IVisualElementRenderer renderer)
        {
            if (renderer == null)
            {
                RendererMap.Remove(element);
            }
            else
            {
                RendererMap[element] = renderer;
            }
        }

        public static IVisualElementRenderer CreateRenderer(VisualElement element) => CreateRendererWithContext(element, Forms.Context);

        // The registered renderer for the element's type, else a plain one for it and its children.
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            // Without a registered renderer, any element gets DefaultRenderer here, where
            // Xamarin.Forms on Android has its own renderer for each built-in control, such as
            // LabelRenderer or EntryRenderer.
            var type = CustomRendererType(element) ?? typeof(DefaultRenderer);
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
            foreach (var visual in SelfAndDescendants(element).OfType<VisualElement>())
            {
                visual.IsPlatformEnabled = true;
            }
            renderer.SetElement(element);
            return renderer;
        }

        // A plain size per control, so layout gives every control a height.
        public static SizeRequest MeasureControl(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Sizes are estimated from text length here instead of by measuring the native view as
            // Xamarin.Forms on Android does. An unbounded or non-positive width counts as 10000.
            const double CharWidth = 8, LineHeight = 20, ControlHeight = 40;
            var maxWidth = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 10000 : widthConstraint;
            string text;
            switch (view)
            {
                case Label label:
                    text = label.FormattedText?.ToString() ?? label.Text ?? string.Empty;
                    var textWidth = Math.Max(CharWidth, text.Length * CharWidth);
                    // Text wraps by width: 25 characters are 200 wide, so in a 120-wide space the
                    // label is 120 wide and Math.Ceiling(200 / 120) = 2 lines, 40 high. Empty text
                    // still gets 8 wide and one 20-high line.
                    return new SizeRequest(new Size(Math.Min(textWidth, maxWidth), Math.Ceiling(textWidth / maxWidth) * LineHeight));
                case Button button:
                    text = button.Text;
                    break;
                case Entry entry:
                    text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
                    break;
                case Editor editor:
                    text = string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text;
                    break;
                case SearchBar searchBar:
                    text = string.IsNullOrEmpty(searchBar.Text) ? searchBar.Placeholder : searchBar.Text;
                    break;
                case Picker picker:
                    text = picker.SelectedItem?.ToString() ?? picker.Title;
                    break;
                default:
                    text = null;
                    break;
            }
            // Other controls are 40 high and at least 100 wide: a Button reading "Save" gives 4 ×
            // 8 + 32 = 64, raised to 100, and one with 12 characters gives 128.
            var width = Math.Max(100, (text?.Length ?? 0) * CharWidth + 32);
            return new SizeRequest(new Size(Math.Min(width, maxWidth), ControlHeight));
        }

        SizeRequest IPlatform.GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => MeasureControl(view, widthConstraint, heightConstraint);

        public void SetPage(Page page)
        {
            foreach (var shown in modalStack.AsEnumerable().Reverse().Append(Page).Where(p => p != null).ToList())
            {
                Hide(shown);
            }
            modalStack.Clear();
            Page = page;
            if (page != null)
            {
                Show(page);
            }
        }

        /// <summary>
        /// The animated flag is ignored and the task returned is already complete, whereas
        /// Xamarin.Forms on Android can animate the modal and completes the task afterwards.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            if (!MainLoop.IsMainThread)
            {
                return MainLoop.Invoke(() => PushModalAsync(modal, animated));
            }
            TopPage?.SendDisappearing();
            modalStack.Add(modal);
            Show(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            if (!MainLoop.IsMainThread)
            {
                return MainLoop.Invoke(() => PopModalAsync(animated));
            }
            if (modalStack.Count == 0)
            {
                throw new InvalidOperationException("PopModal failed because modal stack is currently empty.");
            }
            var modal = modalStack[modalStack.Count - 1];
            modalStack.RemoveAt(modalStack.Count - 1);
            modal.SendDisappearing();
            Hide(modal);
            TopPage?.SendAppearing();
            return Task.FromResult(modal);
        }

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);
        public Task<Page> PopModalAsync() => PopModalAsync(true);

        Task INavigation.PushAsync(Page page) => throw NotGlobal();

        Task INavigation.PushAsync(Page page, bool animated) => throw NotGlobal();

        Task<Page> INavigation.PopAsync() => throw NotGlobal();

        Task<Page> INavigation.PopAsync(bool animated) => throw NotGlobal();

        Task INavigation.PopToRootAsync() => throw NotGlobal();

        Task INavigation.PopToRootAsync(bool animated) => throw NotGlobal();

        void INavigation.InsertPageBefore(Page page, Page before) => throw NotGlobal();

        void INavigation.RemovePage(Page page) => throw NotGlobal();

        // Also for the phone stand-in: lets a page shown outside navigation (a popup) work like a
        // shown page, and lets it go again.
        public void AttachPage(Page page) => MainLoop.Invoke(() => Show(page));
        public void DetachPage(Page page) => MainLoop.Invoke(() => Hide(page));
        public bool SendBackButtonPressed() => TopPage?.SendBackButtonPressed() ?? false;

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            SetPage(null);
            if (Current == this)
            {
                Current = null;
            }
        }

        internal bool RemoveAlert(AlertRequest alert)
        {
            lock (alerts)
            {
                return alerts.Remove(alert);
            }
        }

        internal void LayoutPages()
        {
            var metrics = activity.Resources.DisplayMetrics;
            // Each page is laid out at the full display size in dp, such as 1080 by 2340 pixels at
            // density 2.75 giving about 392.7 by 850.9. Xamarin.Forms on Android uses the size of
            // the view the page is drawn in.
            var bounds = new Rectangle(0, 0, metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
            foreach (var page in new[] { Page }.Concat(modalStack).Where(p => p != null))
            {
                page.Layout(bounds);
                LayoutFlyouts(page);
            }
        }

        static Exception NotGlobal() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        static Type CustomRendererType(VisualElement element)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            return type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type) ? type : null;
        }

        static IEnumerable<Element> SelfAndDescendants(Element element) => new[] { element }.Concat(((IElementController)element).LogicalChildren.ToList().SelectMany(SelfAndDescendants));

        // The pages on screen in a page's tree: a flyout's both parts, a navigation's current page.
        static IEnumerable<Page> VisiblePages(Page page)
        {
            if (page == null)
            {
                return Enumerable.Empty<Page>();
            }
            var inner = page is FlyoutPage flyout ? VisiblePages(flyout.Flyout).Concat(VisiblePages(flyout.Detail))
                : page is IPageContainer<Page> container ? VisiblePages(container.CurrentPage)
                : Enumerable.Empty<Page>();
            return new[] { page }.Concat(inner);
        }

        void Show(Page page)
        {
            page.DescendantAdded += OnDescendantAdded;
            page.DescendantRemoved += OnDescendantRemoved;
            foreach (var element in SelfAndDescendants(page))
            {
                Attach(element);
            }
            LayoutPages();
            if (TopPage == page || Page == page)
            {
                foreach (var visible in VisiblePages(page))
                {
                    visible.SendAppearing();
                }
            }
        }

        void Hide(Page page)
        {
            foreach (var visible in VisiblePages(page).Reverse())
            {
                visible.SendDisappearing();
            }
            page.DescendantAdded -= OnDescendantAdded;
            page.DescendantRemoved -= OnDescendantRemoved;
            foreach (var element in SelfAndDescendants(page).Reverse())
            {
                Detach(element);
            }
        }

        void Attach(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.Platform = this;
                visual.IsPlatformEnabled = true;
                // Only elements with a registered renderer get a native view in this stub, while
                // Xamarin.Forms on Android creates one for every visual element on a shown page.
                var type = RendererMap.ContainsKey(visual) ? null : CustomRendererType(visual);
                if (type != null)
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, (AContext)activity);
                    renderer.SetElement(visual);
                    ContainerOf(visual).AddView(renderer.View);
                }
            }
            if (element is NavigationPage navigation && !shownInNavigation.ContainsKey(navigation))
            {
                shownInNavigation[navigation] = navigation.CurrentPage;
                var controller = (INavigationPageController)navigation;
                controller.PushRequested += OnPushRequested;
                controller.PopRequested += OnPopRequested;
                controller.PopToRootRequested += OnPopToRootRequested;
            }
            if (element is FlyoutPage flyout && flyoutPages.Add(flyout))
            {
                flyout.PropertyChanging += OnFlyoutPropertyChanging;
                flyout.PropertyChanged += OnFlyoutPropertyChanged;
                ((IFlyoutPageController)flyout).BackButtonPressed += OnFlyoutBackButtonPressed;
            }
        }

        void Detach(Element element)
        {
            if (element is VisualElement visual && RendererMap.TryGetValue(visual, out var renderer))
            {
                (renderer.View.Parent)?.RemoveView(renderer.View);
                renderer.Dispose();
                RendererMap.Remove(visual);
            }
            if (element is Page page && containers.TryGetValue(page, out var container))
            {
                RootView.RemoveView(container);
                containers.Remove(page);
            }
            if (element is NavigationPage navigation && shownInNavigation.Remove(navigation))
            {
                var controller = (INavigationPageController)navigation;
                controller.PushRequested -= OnPushRequested;
                controller.PopRequested -= OnPopRequested;
                controller.PopToRootRequested -= OnPopToRootRequested;
            }
            if (element is FlyoutPage flyout && flyoutPages.Remove(flyout))
            {
                flyout.PropertyChanging -= OnFlyoutPropertyChanging;
                flyout.PropertyChanged -= OnFlyoutPropertyChanged;
                ((IFlyoutPageController)flyout).BackButtonPressed -= OnFlyoutBackButtonPressed;
            }
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) => Attach(e.Element);

        void OnDescendantRemoved(object sender, ElementEventArgs e) => Detach(e.Element);

        // Each page with native views gets a container under the root, hidden while the page is
        // not the one its NavigationPage shows.
        PageContainer ContainerOf(Element element)
        {
            var page = element as Page ?? element.Parent;
            while (page != null && !(page is Page))
            {
                page = page.Parent;
            }
            var key = (Page)page ?? Page;
            if (!containers.TryGetValue(key, out var container))
            {
                containers[key] = container = new PageContainer(activity, key) { Visibility = IsHiddenInNavigation(key) ? ViewStates.Gone : ViewStates.Visible };
                RootView.AddView(container);
            }
            return container;
        }

        bool IsHiddenInNavigation(Element page)
        {
            for (var child = page; child?.Parent != null; child = child.Parent)
            {
                if (child.Parent is NavigationPage navigation && shownInNavigation.TryGetValue(navigation, out var shown) && shown != null && shown != child)
                {
                    return true;
                }
            }
            return false;
        }

        void OnPushRequested(object sender, NavigationRequestedEventArgs e) => SwitchNavigation((NavigationPage)sender, e.Page);

        void OnPopRequested(object sender, NavigationRequestedEventArgs e)
        {
            var pages = ((INavigationPageController)sender).Pages.ToList();
            SwitchNavigation((NavigationPage)sender, pages.Count > 1 ? pages[pages.Count - 2] : null);
        }

        void OnPopToRootRequested(object sender, NavigationRequestedEventArgs e) => SwitchNavigation((NavigationPage)sender, e.Page);

        void SwitchNavigation(NavigationPage navigation, Page next)
        {
            shownInNavigation.TryGetValue(navigation, out var previous);
            if (next == null || next == previous)
            {
                return;
            }
            shownInNavigation[navigation] = next;
            if (previous != null)
            {
                foreach (var page in VisiblePages(previous).Reverse())
                {
                    page.SendDisappearing();
                }
            }
            foreach (var pair in containers)
            {
                pair.Value.Visibility = IsHiddenInNavigation(pair.Key) ? ViewStates.Gone : ViewStates.Visible;
            }
            navigation.ForceLayout();
            LayoutFlyouts(next);
            foreach (var page in VisiblePages(next))
            {
                page.SendAppearing();
            }
        }

        void LayoutFlyouts(Page page)
        {
            foreach (var flyout in SelfAndDescendants(page).OfType<FlyoutPage>())
            {
                var controller = (IFlyoutPageController)flyout;
                controller.FlyoutBounds = new Rectangle(0, 0, Math.Min(flyout.Width - 56, 320), flyout.Height);
                controller.DetailBounds = new Rectangle(0, 0, flyout.Width, flyout.Height);
            }
        }

        void OnFlyoutPropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(FlyoutPage.Detail))
            {
                foreach (var page in VisiblePages(((FlyoutPage)sender).Detail).Reverse())
                {
                    page.SendDisappearing();
                }
            }
        }

        void OnFlyoutPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FlyoutPage.Detail))
            {
                var flyout = (FlyoutPage)sender;
                LayoutFlyouts(flyout);
                foreach (var page in VisiblePages(flyout.Detail))
                {
                    page.SendAppearing();
                }
            }
        }

        // The drawer closes on Back, as the Android flyout renderer does.
        void OnFlyoutBackButtonPressed(object sender, BackButtonPressedEventArgs e)
        {
            var flyout = (FlyoutPage)sender;
            if (flyout.IsPresented && !((IFlyoutPageController)flyout).ShouldShowSplitMode)
            {
                flyout.IsPresented = false;
                e.Handled = true;
            }
        }

        sealed class PlatformRootView : AViewGroup
        {
            readonly Platform platform;

            public PlatformRootView(AContext context, Platform platform) : base(context)
            {
                this.platform = platform;
            }

            protected override void OnSizeChanged(int w, int h, int oldw, int oldh) => platform.LayoutPages();
            protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
        }
    }

    // The native views of one page's custom renderers.
    public sealed class PageContainer : AViewGroup
    {
        internal PageContainer(AContext context, Page page) : base(context)
        {
            Page = page;
        }

        public Page Page { get; }
        /// <summary>
        /// Empty, so the renderers' native views are never measured or placed here, where
        /// Xamarin.Forms on Android lays each one out at its element's bounds.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();
        readonly AContext context;

        internal AndroidPlatformServices(AContext context)
        {
            this.context = context;
        }

        public bool IsInvokeRequired => !MainLoop.IsMainThread;
        /// <summary>
        /// Always Light here, while Xamarin.Forms on Android reads dark or light from the
        /// configuration's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
        public Ticker CreateTicker() => new LoopTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return 14;
            }
        }

        /// <summary>
        /// Any name gives Color.Default here, where Xamarin.Forms on Android maps the named
        /// platform colors to Android's system color resources.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await new HttpClient().GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(global::Android.App.Application.DataFolder, "isolated"));
        /// <summary>
        /// Empty here, so Device.OpenUri does nothing, while Xamarin.Forms on Android starts an
        /// activity to view the URI.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        // Real time: the callback runs on the main loop after each interval while it returns true.
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Post(() =>
            {
                var again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    if (again)
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    }
                    else
                    {
                        lock (Timers)
                        {
                            Timers.Remove(timer);
                        }
                        timer.Dispose();
                    }
                }
            }));
            lock (Timers)
            {
                Timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => (context as Activity)?.Finish();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => Platform.MeasureControl(view, widthConstraint, heightConstraint);

        sealed class FolderStorage : IIsolatedStorageFile
        {
            readonly string root;

            public FolderStorage(string root)
            {
                this.root = root;
                Directory.CreateDirectory(root);
            }

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(root, path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
        }
    }

    public sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This returns an empty dictionary, so Device.Styles keys such as BodyStyle find no system
        /// style. On Android the provider builds them from the theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // Application.Properties, kept as JSON in the device's data folder.
    public sealed class PropertiesDeserializer : IDeserializer
    {
        static string FilePath => Path.Combine(global::Android.App.Application.DataFolder, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
            // Types are not kept here: a stored 3 comes back as the double 3.0 and true as true,
            // while false, null or any array or object comes back as false. Xamarin.Forms's own
            // store reads each value back with its type.
            return Task.FromResult<IDictionary<string, object>>(values.ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetDouble() : (object)(p.Value.ValueKind == JsonValueKind.True)));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(properties));
            return Task.CompletedTask;
        }
    }

    // Animation frames at about 60 a second on the main loop.
    sealed class LoopTicker : Ticker
    {
        Timer timer;
        int posted;

        protected override void EnableTimer()
        {
            timer?.Dispose();
            // A timer every 16 ms posts at most one frame at a time, so a busy main loop drops
            // frames instead of queueing them. Xamarin.Forms on Android ticks with the display's
            // frames through a ValueAnimator.
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref posted, 1) == 0)
                {
                    MainLoop.Post(() =>
                    {
                        posted = 0;
                        SendSignals();
                    });
                }
            }, null, 0, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public sealed class AndroidDeviceInfo : DeviceInfo
    {
        readonly AContext context;

        internal AndroidDeviceInfo(AContext context)
        {
            this.context = context;
            Refresh();
        }

        public override Size PixelScreenSize => new Size(context.Resources.DisplayMetrics.WidthPixels, context.Resources.DisplayMetrics.HeightPixels);
        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
        public override double ScalingFactor => context.Resources.DisplayMetrics.Density;

        internal void Refresh()
        {
            CurrentOrientation = context.Resources.Configuration.Orientation == global::Android.Content.Res.Orientation.Landscape ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
            OnPropertyChanged(nameof(PixelScreenSize));
            OnPropertyChanged(nameof(ScaledScreenSize));
        }
    }
}
