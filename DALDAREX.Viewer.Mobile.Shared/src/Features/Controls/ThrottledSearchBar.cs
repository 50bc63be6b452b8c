/*
 * Debounces typing in a search bar. Each text change cancels the pending wait and starts a new
 * one, so SearchCommand runs only after MillisecondDelay passes with no further change. For
 * example, with the default 500 ms, keystrokes at 0, 200 and 400 ms run the command once, at about
 * 900 ms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public class ThrottledSearchBar : SearchBar
    {
        public static readonly BindableProperty MillisecondDelayProperty = BindableProperty.Create(nameof(MillisecondDelay), typeof(int), typeof(ThrottledSearchBar), 500);

        public int MillisecondDelay
        {
            get { return (int)GetValue(MillisecondDelayProperty); }
            set { SetValue(MillisecondDelayProperty, value); }
        }

        private CancellationTokenSource throttleCts = new CancellationTokenSource();

        public ThrottledSearchBar() : base()
        {
            TextChanged += ThrottledSearchBar_TextChanged;
        }

        private async void ThrottledSearchBar_TextChanged(object sender, TextChangedEventArgs e)
            => await DelayedQueryForKeyboardTypingSearches().ConfigureAwait(false);

        private async Task DelayedQueryForKeyboardTypingSearches()
        {
            try
            {
                // Installs a fresh token source atomically and cancels the previous one, which
                // abandons the older delay.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                // OnlyOnRanToCompletion skips a cancelled delay, and the command runs on the
                // synchronization context captured when the text change fired.
                await Task.Delay(TimeSpan.FromMilliseconds(MillisecondDelay), throttleCts.Token)
                .ContinueWith(task =>
                {
                    SearchCommand?.Execute(null);
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }

        ~ThrottledSearchBar()
        {
            TextChanged -= ThrottledSearchBar_TextChanged;
        }
    }
}
