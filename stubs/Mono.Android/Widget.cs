// Plain stand-in of the Android widgets (Android.Widget), the support library's RecyclerView
// (Android.Support.V7.Widget), FFImageLoading and Plugin.CurrentActivity for running the app off a
// device: widgets keep text, images, URIs, items and listeners, and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15 }

    public enum StretchMode
    {
        NoStretch = 0,
        StretchSpacing = 1,
        StretchColumnWidth = 2,
        // The name the app uses for StretchColumnWidth.
        ColumnWidth = 2,
        StretchSpacingUniform = 3
    }

    public class TextView : View
    {
        public enum BufferType { Normal, Spannable, Editable }

        public TextView(Context context) : base(context) { }
        /// <summary>
        /// The attribute set is ignored, so text, size or colour given as XML attributes never
        /// reach the view. Android's TextView reads them in this constructor.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs) : base(context) { }
        public Java.Lang.ICharSequence TextFormatted { get; set; } = new Java.Lang.String(string.Empty);

        public string Text
        {
            get => TextFormatted?.ToString() ?? string.Empty;
            set => TextFormatted = new Java.Lang.String(value);
        }

        public float TextSize { get; set; } = 14f;
        public Color TextColor { get; private set; } = Color.Black;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetTextColor(Color color) => TextColor = color;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context) { }
    }

    public class ImageView : View
    {
        public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context) { }
        public int ImageResource { get; private set; }
        public Bitmap ImageBitmap { get; private set; }
        public ScaleType ImageScaleType { get; private set; } = ScaleType.FitCenter;

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            ImageBitmap = null;
        }

        public void SetImageBitmap(Bitmap bm)
        {
            ImageBitmap = bm;
            ImageResource = 0;
        }

        public void SetScaleType(ScaleType scaleType) => ImageScaleType = scaleType;
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context) { }
        public bool Indeterminate { get; set; } = true;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenToFill(r - l, b - t);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenToFill(r - l, b - t);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => LayoutChildrenToFill(r - l, b - t);

        public new class LayoutParams : MarginLayoutParams
        {
            readonly List<LayoutRules> rules = new List<LayoutRules>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public IReadOnlyList<LayoutRules> Rules => rules;
            public void AddRule(LayoutRules verb) => rules.Add(verb);
        }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context) { }
        public View Anchor { get; private set; }
        public void SetAnchorView(View view) => Anchor = view;
    }

    // No decoder: Start marks the video playing and, about two seconds later, reports its first
    // frame (MediaInfo.VideoRenderingStart) if the same video is still playing.
    public class VideoView : SurfaceView
    {
        public static TimeSpan FirstFrameDelay { get; set; } = TimeSpan.FromSeconds(2);

        int run;
        bool playingWhenSuspended;

        public VideoView(Context context) : base(context) { }
        public Android.Net.Uri CurrentUri { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsSuspended { get; private set; }
        public bool HasRenderedFirstFrame { get; private set; }
        public MediaController Controller { get; private set; }
        public event EventHandler<MediaPlayer.InfoEventArgs> Info;
        public event EventHandler<MediaPlayer.ErrorEventArgs> Error;
        public event EventHandler Completion;
        public void SetMediaController(MediaController controller) => Controller = controller;

        public void SetVideoURI(Android.Net.Uri uri)
        {
            Stop();
            CurrentUri = uri;
            IsSuspended = false;
        }

        public void Start()
        {
            if (CurrentUri == null || IsPlaying)
            {
                return;
            }
            IsPlaying = true;
            var current = ++run;
            Task.Delay(FirstFrameDelay).ContinueWith(_ => MainLoop.Post(() =>
            {
                if (current == run && IsPlaying)
                {
                    HasRenderedFirstFrame = true;
                    Info?.Invoke(this, new MediaPlayer.InfoEventArgs(MediaInfo.VideoRenderingStart, 0));
                }
            }));
        }

        public void StopPlayback() => Stop();

        public void Suspend()
        {
            playingWhenSuspended = IsPlaying;
            IsSuspended = true;
            Stop();
        }

        public void Resume()
        {
            if (!IsSuspended)
            {
                return;
            }
            IsSuspended = false;
            if (playingWhenSuspended)
            {
                Start();
            }
        }

        // For the phone stand-in: the video ends, or fails to play.
        public void ReportCompletion() => MainLoop.Post(() =>
        {
            Stop();
            Completion?.Invoke(this, EventArgs.Empty);
        });

        public void ReportError(MediaError what) => MainLoop.Post(() =>
        {
            Stop();
            Error?.Invoke(this, new MediaPlayer.ErrorEventArgs(what, 0));
        });

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            Stop();
        }

        void Stop()
        {
            run++;
            IsPlaying = false;
            HasRenderedFirstFrame = false;
        }
    }

    public interface IListAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event EventHandler DataSetChanged;
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    // The list builds one child per item on its next layout, as Android does.
    public abstract class AbsListView : AdapterView
    {
        IListAdapter adapter;
        bool dataChanged;

        protected AbsListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                {
                    old.DataSetChanged -= OnDataSetChanged;
                }
                adapter = value;
                if (adapter is BaseAdapter current)
                {
                    current.DataSetChanged += OnDataSetChanged;
                }
                dataChanged = true;
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (!dataChanged)
            {
                return;
            }
            dataChanged = false;
            RemoveAllViews();
            // Builds a child for every item, each time with a null convertView and no recycling,
            // and only on a layout after the adapter changed. Android's lists create views only
            // for the visible positions and pass scrapped views back as convertView.
            for (var i = 0; adapter != null && i < adapter.Count; i++)
            {
                AddView(adapter.GetView(i, null, this));
            }
        }

        /// <summary>
        /// Only marks the list as changed, and nothing schedules a layout. New items appear only
        /// when Layout is next called on this view, whereas Android's list requests a layout on a
        /// data change.
        /// </summary>
        void OnDataSetChanged(object sender, EventArgs e) => dataChanged = true;

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context) { }
        public GravityFlags Gravity { get; private set; }
        public StretchMode StretchMode { get; set; } = StretchMode.StretchColumnWidth;
        public int ColumnWidth { get; private set; }
        public int NumColumns { get; private set; } = 1;
        public int HorizontalSpacing { get; private set; }
        public int VerticalSpacing { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetColumnWidth(int columnWidth) => ColumnWidth = columnWidth;
        public void SetNumColumns(int numColumns) => NumColumns = numColumns;
        public void SetHorizontalSpacing(int horizontalSpacing) => HorizontalSpacing = horizontalSpacing;
        public void SetVerticalSpacing(int verticalSpacing) => VerticalSpacing = verticalSpacing;
    }
}

namespace Android.Support.V7.Widget
{
    // Binds one view holder per item at once when the adapter is set or reports a change.
    public class RecyclerView : ViewGroup
    {
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        LayoutManager layoutManager;
        Adapter adapter;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetLayoutManager(LayoutManager layout) => layoutManager = layout;
        public LayoutManager GetLayoutManager() => layoutManager;
        public Adapter GetAdapter() => adapter;

        public void SetAdapter(Adapter newAdapter)
        {
            adapter?.Recyclers.Remove(this);
            adapter = newAdapter;
            adapter?.Recyclers.Add(this);
            Rebind();
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => holders.FirstOrDefault(h => h.AdapterPosition == position);
        /// <summary>
        /// Both offsets are fixed at 0 in this stub. Android's RecyclerView asks its layout manager
        /// for them.
        /// </summary>
        public virtual int ComputeVerticalScrollOffset() => 0;
        public virtual int ComputeHorizontalScrollOffset() => 0;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        internal void Rebind()
        {
            RemoveAllViews();
            holders.Clear();
            // Creates and binds a holder for every item at once, with or without a layout manager.
            // Android's RecyclerView binds only the items its layout manager lays out, and shows
            // none without a layout manager.
            for (var position = 0; adapter != null && position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        public abstract class LayoutManager : Java.Lang.Object { }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Recyclers = new List<RecyclerView>();
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() => Recyclers.ToList().ForEach(r => r.Rebind());
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) => ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            /// <summary>
            /// Layout and adapter positions are always equal here. In Android they can differ while
            /// adapter updates are pending, and getAdapterPosition can then return -1.
            /// </summary>
            public int LayoutPosition => AdapterPosition;
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;
        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        public int Orientation { get; set; }
        public bool ReverseLayout { get; set; }
    }
}

namespace Android.Support.V7.Widget.Helper
{
    public class LinearSnapHelper : Java.Lang.Object { }
}

namespace FFImageLoading
{
    public interface IImageService
    {
        TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null);
    }

    public class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();
        /// <summary>
        /// The cache duration is ignored; the parameter carries only the URL.
        /// </summary>
        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(url);
    }

    public class TaskParameter
    {
        public TaskParameter(string path) => Path = path;
        public string Path { get; }
    }

    public static class TaskParameterPlatformExtensions
    {
        // No download: the view only remembers which image it shows.
        public static void Into(this TaskParameter parameters, FFImageLoading.Views.ImageViewAsync imageView) => imageView.ImageUrl = parameters.Path;
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Context context) : base(context) { }
        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context) { }
        public string ImageUrl { get; set; }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        Context AppContext { get; }

        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            Activity activity;

            public Activity Activity
            {
                get => activity ?? Activity.Current;
                set => activity = value;
            }

            public Context AppContext => Android.App.Application.Context;
            public void Init(Activity activity, Bundle bundle) => this.activity = activity;
        }
    }
}
