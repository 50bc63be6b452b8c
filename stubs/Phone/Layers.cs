// Part of the phone stand-in (not a device): puts together what the phone shows, page first, then
// what lies over it (popup, loading indicator, alert, fingerprint prompt, browser, toast), and
// the native views that the app's Android renderers built.
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Android.Hardware.Biometrics;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using View = Xamarin.Forms.View;

namespace Phone
{
    public partial class Screen
    {
        readonly bool actionBar;

        Screen(FormsAppCompatActivity activity)
        {
            var platform = activity.Platform;
            actionBar = activity.ActionBar.IsShowing;
            Add("(" + activity.Resources.Configuration.Orientation.ToString().ToLowerInvariant() + ")");

            AddPage(platform.TopPage);
            Layer();

            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                Add("--- popup ---");
                AddPage(popup);
                Layer();
            }

            var loading = (UserDialogs.Instance as UserDialogs)?.LoadingText;
            if (loading != null)
            {
                Add("... " + loading);
                Layer();
            }

            foreach (var alert in platform.Alerts.ToList())
            {
                Add("!! " + alert.Title);
                Add(alert.Message);
                if (alert.Accept != null)
                {
                    Add("(" + alert.Accept + ")", alert.Accept);
                    Last.Tap = () => alert.Answer(true);
                }
                Add("(" + alert.Cancel + ")", alert.Cancel);
                Last.Tap = () => alert.Answer(false);
                Layer();
            }

            var prompt = BiometricPrompt.Showing;
            if (prompt != null)
            {
                Add("?? " + prompt.Title + (string.IsNullOrEmpty(prompt.Description) ? "" : ": " + prompt.Description));
                Add("(" + prompt.NegativeButtonText + ")", prompt.NegativeButtonText);
                Last.Tap = () => prompt.PressNegativeButton();
                Layer();
            }

            var toast = (UserDialogs.Instance as UserDialogs)?.LastToast;
            if (toast != null)
            {
                Add("toast: " + toast);
            }

            // The page stays listed under an open browser, and only the browser's line takes taps.
            // On a device the browser covers the app.
            if (Browser.OpenedAddress != null)
            {
                Add("browser: " + Browser.OpenedAddress);
                Layer();
            }
        }

        int layerStart;

        // What came since the last layer covers everything below it.
        void Layer()
        {
            if (items.Count > layerStart)
            {
                Touchable = items.Skip(layerStart).ToList();
            }
            layerStart = items.Count;
        }

        public static Screen Read(FormsAppCompatActivity activity)
        {
            return MainLoop.Invoke(() => new Screen(activity));
        }

        bool AddNative(View view)
        {
            var renderer = Xamarin.Forms.Platform.Android.Platform.GetRenderer(view);
            if (renderer == null)
            {
                return false;
            }
            AddNativeView(renderer.View);
            return true;
        }

        /// <summary>
        /// Every visible native view is listed, even one hidden behind a sibling drawn over it. A
        /// device would not show that view.
        /// </summary>
        void AddNativeView(AView view)
        {
            if (view == null || view.Visibility != ViewStates.Visible || view.Alpha <= 0)
            {
                return;
            }
            switch (view)
            {
                case VideoView video:
                    var state = !video.IsPlaying ? "stopped" : video.HasRenderedFirstFrame ? "playing" : "buffering";
                    Add("video: " + video.CurrentUri + " (" + state + ")");
                    return;
                case TextView text:
                    if (!string.IsNullOrWhiteSpace(text.Text))
                    {
                        Add(text.Text, text.Text);
                        Last.Tap = ClickOf(text);
                    }
                    return;
                case Android.Widget.ProgressBar _:
                    Add("(loading indicator)");
                    return;
                case ImageViewAsync thumbnail:
                    if (thumbnail.ImageUrl != null)
                    {
                        Add("thumbnail: " + thumbnail.ImageUrl);
                    }
                    return;
                case ImageView image:
                    if (image.ImageBitmap != null)
                    {
                        Add("still image (" + image.ImageBitmap.ByteCount + " bytes)");
                    }
                    return;
                case ViewGroup group:
                    for (var i = 0; i < group.ChildCount; i++)
                    {
                        AddNativeView(group.GetChildAt(i));
                    }
                    return;
            }
        }

        static System.Action ClickOf(AView view)
        {
            for (var v = view; v != null; v = v.Parent)
            {
                if (v.HasOnClickListeners)
                {
                    var clickable = v;
                    return () => clickable.PerformClick();
                }
            }
            return null;
        }
    }
}
