// Plain stand-in of the Android view system (Android.Views, Android.Graphics, Android.Media,
// Android.Text, Android.Animation) for running the app off a device: views keep their state
// (children, visibility, bounds, padding, layout params, listeners, alpha) and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Java.Util.Concurrent;
using Java.Util.Functions;
using Xamarin.Forms.Platform.Android;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, Secure = 8192 }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }

    public enum ScreenRecordingState { NotVisible = 0, Visible = 1 }

    public interface IWindowManager
    {
        int AddScreenRecordingCallback(IExecutor executor, IConsumer callback);

        void RemoveScreenRecordingCallback(IConsumer callback);
    }

    // The phone's window manager: it knows whether the screen is being recorded and tells each
    // registered callback of a change.
    public sealed class PhoneWindowManager : Java.Lang.Object, IWindowManager
    {
        readonly List<(IExecutor Executor, IConsumer Callback)> recordingCallbacks = new List<(IExecutor, IConsumer)>();
        ScreenRecordingState recordingState;

        public static PhoneWindowManager Instance { get; } = new PhoneWindowManager();

        public int AddScreenRecordingCallback(IExecutor executor, IConsumer callback)
        {
            recordingCallbacks.Add((executor, callback));
            return (int)recordingState;
        }

        public void RemoveScreenRecordingCallback(IConsumer callback)
        {
            recordingCallbacks.RemoveAll(c => c.Callback == callback);
        }

        // The user starts or stops recording the screen. Returns whether a callback heard of it.
        public bool SetRecording(bool recording) => MainLoop.Invoke(() =>
        {
            var state = recording ? ScreenRecordingState.Visible : ScreenRecordingState.NotVisible;
            if (state == recordingState)
            {
                return false;
            }
            recordingState = state;
            foreach (var (executor, callback) in recordingCallbacks.ToList())
            {
                executor.Execute(new Java.Lang.Runnable(() => callback.Accept(Java.Lang.Integer.ValueOf((int)state))));
            }
            return recordingCallbacks.Count > 0;
        });
    }

    public interface ISurfaceHolder
    {
        void SetFixedSize(int width, int height);
    }

    public class View : Java.Lang.Object
    {
        ViewStates visibility;

        public View(Context context) => Context = context;
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }
        public Context Context { get; }
        public Resources Resources => Context?.Resources ?? Resources.System;
        public int Id { get; set; } = -1;
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public float Alpha { get; set; } = 1f;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public int BackgroundResource { get; private set; }
        public Color? BackgroundColor { get; private set; }
        public bool IsAttachedToWindow { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value)
                {
                    return;
                }
                visibility = value;
                DispatchVisibilityChanged(this, value);
            }
        }

        // Visible itself and through every parent, and on the window.
        public bool IsShown => IsAttachedToWindow && visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
        public bool HasOnClickListeners => Click != null;
        public event EventHandler Click;

        public bool PerformClick()
        {
            if (Click == null)
            {
                return false;
            }
            Click(this, EventArgs.Empty);
            return true;
        }

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;
        public View FindViewById(int id) => FindViewTraversal(id);

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        /// <summary>
        /// Calls OnMeasure on every call, with no cache of earlier specs and no check that the
        /// override called SetMeasuredDimension. Android's measure throws IllegalStateException
        /// when onMeasure leaves the measured size unset.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        public void Layout(int l, int t, int r, int b)
        {
            int oldWidth = Width, oldHeight = Height;
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (oldWidth != Width || oldHeight != Height)
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            // OnLayout runs on every Layout call, even when the bounds are unchanged and no layout
            // was requested. Android's layout calls onLayout only when the frame changed or a
            // layout was requested.
            OnLayout(changed, l, t, r, b);
        }

        public virtual void DispatchConfigurationChanged(Configuration newConfig) => OnConfigurationChanged(newConfig);

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>
        /// Takes the spec's size whatever its mode, so MakeMeasureSpec(500, Unspecified) measures
        /// 500 here. Android's default onMeasure gives the suggested minimum size for UNSPECIFIED
        /// and uses the spec size only for AT_MOST and EXACTLY.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnConfigurationChanged(Configuration newConfig) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        internal virtual void DispatchAttachedToWindow()
        {
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            // As Android does, a view attached to the window hears its own visibility once.
            OnVisibilityChanged(this, visibility);
        }

        internal virtual void DispatchDetachedFromWindow()
        {
            OnDetachedFromWindow();
            IsAttachedToWindow = false;
        }

        internal virtual void DispatchVisibilityChanged(View changedView, ViewStates visibility) => OnVisibilityChanged(changedView, visibility);

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public void AddView(View child) => AddView(child, -1);

        public void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (child.LayoutParameters == null)
            {
                child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            }
            // An index past the end is clamped to the end, so AddView(child, 10) on a group of two
            // children appends the child. Android throws IndexOutOfBoundsException for an index
            // above the child count.
            children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
            child.Parent = this;
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child, -1);
        }

        public void RemoveView(View view)
        {
            if (!children.Remove(view))
            {
                return;
            }
            view.Parent = null;
            if (IsAttachedToWindow)
            {
                view.DispatchDetachedFromWindow();
            }
        }

        public void RemoveAllViews()
        {
            foreach (var child in children.ToList())
            {
                RemoveView(child);
            }
        }

        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        // Lays every child over the whole area; the stand-in does not place views.
        protected void LayoutChildrenToFill(int width, int height)
        {
            foreach (var child in children.ToList())
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    child.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
                    child.Layout(0, 0, width, height);
                }
            }
        }

        public override void DispatchConfigurationChanged(Configuration newConfig)
        {
            base.DispatchConfigurationChanged(newConfig);
            foreach (var child in children.ToList())
            {
                child.DispatchConfigurationChanged(newConfig);
            }
        }

        internal override View FindViewTraversal(int id) => base.FindViewTraversal(id) ?? children.Select(c => c.FindViewTraversal(id)).FirstOrDefault(v => v != null);

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var child in children.ToList())
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            foreach (var child in children.ToList())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        internal override void DispatchVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.DispatchVisibilityChanged(changedView, visibility);
            foreach (var child in children.ToList())
            {
                child.DispatchVisibilityChanged(changedView, visibility);
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    public class SurfaceView : View, ISurfaceHolder
    {
        public SurfaceView(Context context) : base(context) { }
        public ISurfaceHolder Holder => this;
        public int FixedWidth { get; private set; }
        public int FixedHeight { get; private set; }

        void ISurfaceHolder.SetFixedSize(int width, int height)
        {
            FixedWidth = width;
            FixedHeight = height;
        }
    }

    // Builds views from the app's Resources/layout/NAME.xml, found through the int ids of its
    // Resource class.
    public class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceIds.NameOf("Layout", resource) ?? throw new Resources.NotFoundException($"Resource ID #0x{resource:x} is not a layout");
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
            if (!File.Exists(path))
            {
                throw new Resources.NotFoundException("No layout file " + path);
            }
            var view = Build(XDocument.Load(path).Root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        View Build(XElement element)
        {
            var view = CreateView(element.Name.LocalName);
            string Attr(string name) => (string)element.Attribute(XName.Get(name, AndroidNs));

            var id = Attr("id");
            if (id != null)
            {
                view.Id = ResourceIds.ValueOf("Id", id.Substring(id.IndexOf('/') + 1)) ?? -1;
            }
            // Always a plain ViewGroup.LayoutParams, whatever the parent is, and only id, sizes,
            // visibility, text and orientation are read. Android's inflater builds the parent's
            // own kind through generateLayoutParams, so margins and weights written in the XML are
            // lost here.
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(Attr("layout_width")), Size(Attr("layout_height")));
            view.Visibility = Attr("visibility") == "gone" ? ViewStates.Gone : Attr("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (view is Android.Widget.TextView textView && Attr("text") != null)
            {
                textView.Text = Attr("text");
            }
            if (view is Android.Widget.LinearLayout linear)
            {
                linear.Orientation = Attr("orientation") == "vertical" ? Android.Widget.Orientation.Vertical : Android.Widget.Orientation.Horizontal;
            }
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Build(child));
                }
            }
            return view;
        }

        int Size(string value)
        {
            if (value == null || value == "wrap_content")
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            if (value == "match_parent" || value == "fill_parent")
            {
                return ViewGroup.LayoutParams.MatchParent;
            }
            // Reads the leading number and multiplies it by the display density whatever the unit,
            // so "16px" at density 2 gives 32 and "12sp" ignores the font scale. Android leaves px
            // unscaled and scales sp by the scaled density.
            return (int)(float.Parse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture) * context.Resources.DisplayMetrics.Density);
        }

        View CreateView(string name)
        {
            var names = name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name };
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => names.Select(n => a.GetType(n, false, true)))
                .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            if (type == null)
            {
                throw new InvalidOperationException("Binary XML file: Error inflating class " + name);
            }
            // Uses a (Context) constructor, so a view type without one fails here. Android's
            // inflater calls the (Context, AttributeSet) constructor.
            return (View)Activator.CreateInstance(type, context);
        }
    }

    // Reads the app's generated Resource class (Resource.Id, Resource.Layout, ...) by reflection.
    static class ResourceIds
    {
        static IEnumerable<FieldInfo> Fields(string kind) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null);
                }
            })
            .Where(t => t.FullName != null && t.FullName.EndsWith(".Resource+" + kind, StringComparison.Ordinal))
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
            .Where(f => f.FieldType == typeof(int));

        public static string NameOf(string kind, int value) => Fields(kind).FirstOrDefault(f => (int)f.GetValue(null) == value)?.Name;
        public static int? ValueOf(string kind, string name) => (int?)Fields(kind).FirstOrDefault(f => f.Name == name)?.GetValue(null);
    }
}

namespace Android.Graphics
{
    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public struct Color
    {
        public Color(int r, int g, int b, int a = 255)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }
        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Transparent => new Color(0, 0, 0, 0);
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int byteCount) => ByteCount = byteCount;
        public int ByteCount { get; }
    }

    public static class BitmapFactory
    {
        // No decoding: the bitmap only remembers how many bytes it came from.
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => data == null || length <= 0 ? null : new Bitmap(length);
    }
}

namespace Android.Media
{
    public enum MediaInfo { Unknown = 1, VideoRenderingStart = 3, BufferingStart = 701, BufferingEnd = 702 }

    public enum MediaError { Unknown = 1, ServerDied = 100 }

    public class MediaPlayer : Java.Lang.Object
    {
        public class InfoEventArgs : EventArgs
        {
            public InfoEventArgs(MediaInfo what, int extra)
            {
                What = what;
                Extra = extra;
            }

            public MediaInfo What { get; }
            public int Extra { get; }
            public bool Handled { get; set; }
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(MediaError what, int extra)
            {
                What = what;
                Extra = extra;
            }

            public MediaError What { get; }
            public int Extra { get; }
            public bool Handled { get; set; }
        }
    }
}

namespace Android.Text
{
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34 }

    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableStringBuilder(string text)
        {
            this.text = text ?? string.Empty;
        }

        public IReadOnlyList<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> Spans => spans;

        // Parameter names as the app calls it (startIndex, endIndex, flags).
        public void SetSpan(Java.Lang.Object what, int startIndex, int endIndex, SpanTypes flags)
        {
            // Out-of-range spans throw IndexOutOfRangeException here. Android's
            // SpannableStringBuilder throws IndexOutOfBoundsException, which reaches .NET code as
            // Java.Lang.IndexOutOfBoundsException.
            if (startIndex < 0 || endIndex > text.Length || startIndex > endIndex)
            {
                throw new IndexOutOfRangeException($"setSpan ({startIndex} ... {endIndex}) ends beyond length {text.Length}");
            }
            spans.Add((what, startIndex, endIndex, flags));
        }

        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    public class StyleSpan : Java.Lang.Object
    {
        public StyleSpan(TypefaceStyle style) => Style = style;
        public TypefaceStyle Style { get; }
    }
}

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> listeners = new List<IAnimatorListener>();

        public interface IAnimatorListener
        {
            void OnAnimationStart(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationCancel(Animator animation);

            void OnAnimationRepeat(Animator animation);
        }

        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationCancel;
        public long StartDelay { get; set; }
        public long Duration { get; private set; } = 300;
        public bool IsRunning { get; protected set; }
        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);
        public void RemoveListener(IAnimatorListener listener) => listeners.Remove(listener);

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public abstract void Start();
        public abstract void Cancel();

        protected void RaiseStart()
        {
            AnimationStart?.Invoke(this, EventArgs.Empty);
            listeners.ToList().ForEach(l => l.OnAnimationStart(this));
        }

        protected void RaiseEnd()
        {
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            listeners.ToList().ForEach(l => l.OnAnimationEnd(this));
        }

        protected void RaiseCancel()
        {
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            listeners.ToList().ForEach(l => l.OnAnimationCancel(this));
        }
    }

    public class ValueAnimator : Animator
    {
        int run;

        protected float[] Values { get; set; } = new float[0];

        public override void Start()
        {
            if (IsDisposed)
            {
                return;
            }
            var current = ++run;
            // IsRunning turns true at once and stays true through the start delay. Android's
            // isRunning stays false until the start delay has passed.
            IsRunning = true;
            // Real time: the start delay, then the first value, then the last value after the duration.
            Task.Delay(TimeSpan.FromMilliseconds(StartDelay)).ContinueWith(_ => MainLoop.Post(() =>
            {
                if (current != run || IsDisposed)
                {
                    return;
                }
                RaiseStart();
                Apply(Values.FirstOrDefault());
                Task.Delay(TimeSpan.FromMilliseconds(Duration)).ContinueWith(__ => MainLoop.Post(() =>
                {
                    if (current != run || IsDisposed)
                    {
                        return;
                    }
                    Apply(Values.LastOrDefault());
                    IsRunning = false;
                    RaiseEnd();
                }));
            }));
        }

        public override void Cancel()
        {
            if (!IsRunning)
            {
                return;
            }
            run++;
            IsRunning = false;
            RaiseCancel();
            RaiseEnd();
        }

        protected virtual void Apply(float value) { }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        ObjectAnimator(Java.Lang.Object target, string propertyName, float[] values)
        {
            Target = target;
            PropertyName = propertyName;
            Values = values;
        }

        public Java.Lang.Object Target { get; }
        public string PropertyName { get; }
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator(target, propertyName, values);

        protected override void Apply(float value)
        {
            var property = Target?.GetType().GetProperty(PropertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && property.PropertyType == typeof(float) && property.CanWrite)
            {
                property.SetValue(Target, value);
            }
        }
    }
}
