/*
 * Draws a row of small dots for paging, one per BubbleCount, with the dot at SelectedBubbleIndex
 * in a different colour. Both bindable properties share one change callback, which rebuilds the
 * whole row from the current values of both. So the final row is the same whichever property is
 * set first.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class PagingBubbles : ContentView
    {
        public static readonly BindableProperty BubbleCountProperty = BindableProperty.Create(
            propertyName: nameof(BubbleCount),
            returnType: typeof(int),
            declaringType: typeof(PagingBubbles),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: BubblesChanged);

        public static readonly BindableProperty SelectedBubbleIndexProperty = BindableProperty.Create(
            propertyName: nameof(SelectedBubbleIndex),
            returnType: typeof(int),
            declaringType: typeof(PagingBubbles),
            defaultValue: 0,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: BubblesChanged);

        public PagingBubbles()
        {
            InitializeComponent();
        }

        public int BubbleCount
        {
            get { return (int)GetValue(BubbleCountProperty); }
            // The setter calls SetValue only when the value differs, so assigning the current
            // count does not rebuild the row.
            set { if (BubbleCount != value) { SetValue(BubbleCountProperty, value); } }
        }

        public int SelectedBubbleIndex
        {
            get { return (int)GetValue(SelectedBubbleIndexProperty); }
            set { if (SelectedBubbleIndex != value) { SetValue(SelectedBubbleIndexProperty, value); } }
        }

        /// <summary>
        /// Reads both properties from the control, not from oldValue or newValue, because either
        /// property may have triggered the call.
        /// </summary>
        private static void BubblesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var paging = (PagingBubbles)bindable;

            // Clearing first keeps the dot count exact on every rebuild; a count of zero or less
            // leaves the holder empty.
            paging.BubbleHolder.Children.Clear();

            // For example, count 3 and index 1 give purple, blue, purple; an index outside 0 to
            // count minus 1 leaves every dot purple.
            for (int i = 0; i < paging.BubbleCount; i++)
            {
                // Disabled buttons ignore taps, and a 10 by 10 size with radius 5 draws each one
                // as a circle.
                paging.BubbleHolder.Children.Add(new Button()
                {   
                    IsEnabled = false,
                    BorderRadius = 5,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    BackgroundColor = i == paging.SelectedBubbleIndex ? Colors.Blue : Colors.Purple
                });
            }
        }
    }
}
