/*
 * Defines only the bindable items and template, plus tile size and spacing in device-independent
 * units. Layout and item views are built by the platform renderer, which reports taps through
 * InvokeItemSelectedEvent.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    /// <summary>
    /// A grid of fixed-size tiles, one per item of ItemsSource, each built from ItemTemplate by the
    /// platform renderer.
    /// </summary>
    public class GridView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GridView));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(GridView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// These are plain properties, not bindable ones, so bindings cannot drive them; each
        /// defaults to 100 or 10 until set directly.
        /// </summary>
        public double ItemWidth { get; set; } = 100;
        public double ItemHeight { get; set; } = 100;
        public double ColumnSpacing { get; set; } = 10;
        public double RowSpacing { get; set; } = 10;

        public event EventHandler<object> ItemSelected;

        /// <summary>
        /// Public so the renderer can raise ItemSelected, because an event can only be invoked from
        /// inside its declaring class.
        /// </summary>
        public void InvokeItemSelectedEvent(object sender, object item)
        {
            ItemSelected?.Invoke(sender, item);
        }
    }
}
