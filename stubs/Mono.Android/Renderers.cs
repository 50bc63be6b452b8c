// Plain stand-in of the Xamarin.Forms Android renderer base classes (VisualElementRenderer,
// ViewRenderer, CellRenderer and helpers) for running the app off a device: a renderer is a native
// view group that follows its element's bounds in pixels and holds its native control.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;

namespace Xamarin.Forms.Platform.Android
{
    using AColor = global::Android.Graphics.Color;
    using AView = global::Android.Views.View;
    using AViewGroup = global::Android.Views.ViewGroup;

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        AView View { get; }

        AViewGroup ViewGroup { get; }

        void SetElement(VisualElement element);

        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class FormsViewGroup : AViewGroup
    {
        protected FormsViewGroup(Context context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }
        public TElement Element { get; private set; }

        // Typed as the Android ViewGroup: the app's renderers reach ViewGroup.LayoutParams through it.
        public AViewGroup ViewGroup => this;

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                oldElement.SizeChanged -= OnElementSizeChanged;
            }
            // This stub accepts null here, which clears the element, and an element of another
            // type fails the cast with an InvalidCastException; Xamarin.Forms rejects both cases
            // with an argument exception.
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Element.SizeChanged += OnElementSizeChanged;
                Platform.SetRenderer(Element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
            UpdateLayout();
        }

        // Lays the native view out at the element's bounds, in pixels.
        public void UpdateLayout()
        {
            var bounds = Element?.Bounds ?? Rectangle.Zero;
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            var density = Resources.DisplayMetrics.Density;
            int left = (int)(bounds.X * density), top = (int)(bounds.Y * density);
            int right = (int)(bounds.Right * density), bottom = (int)(bounds.Bottom * density);
            Measure(MeasureSpec.MakeMeasureSpec(right - left, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(bottom - top, MeasureSpecMode.Exactly));
            Layout(left, top, right, bottom);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName)
            {
                Visibility = Element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        protected override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                Element.SizeChanged -= OnElementSizeChanged;
                if (Platform.GetRenderer(Element) == this)
                {
                    Platform.SetRenderer(Element, null);
                }
            }
            base.Dispose(disposing);
        }

        void OnElementSizeChanged(object sender, EventArgs e) => UpdateLayout();
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                RemoveView(Control);
            }
            Control = control;
            AddView(control);
            if (Width > 0 && Height > 0)
            {
                OnLayout(true, Left, Top, Right, Bottom);
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            Control?.Measure(MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly));
            Control?.Layout(0, 0, r - l, b - t);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Control != null)
            {
                RemoveView(Control);
                Control.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    // The renderer of an element with no custom one: a plain group standing for it.
    public sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context) { }
    }

    public class CellRenderer : IRegisterable
    {
        public AView GetCell(Cell item, AView convertView, AViewGroup parent, Context context) => GetCellCore(item, convertView, parent, context);
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, Context context) => new global::Android.Widget.FrameLayout(context);
    }

    public static class RendererFactory
    {
        public static IVisualElementRenderer GetRenderer(VisualElement view) => Platform.CreateRenderer(view);
    }

    public static class ContextExtensions
    {
        public static double FromPixels(this Context self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;
        public static float ToPixels(this Context self, double dp) => (float)(dp * self.Resources.DisplayMetrics.Density);
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) => self.IsDefault ? AColor.Transparent : new AColor((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }
}
