// Part of the phone stand-in (not a device): carries out one typed command, as a user's touch or
// the phone's own hardware would, and waits until the app has settled.
using System;
using System.Linq;
using System.Threading;
using Android.Content.Res;
using Android.Hardware.Biometrics;
using Android.Views;
using DALDAREX.Viewer.Mobile.Droid.Configuration;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    public class Phone
    {
        public const string Help = "commands: screen, tap TARGET, type TARGET TEXT, pick TARGET ITEM, back, wait SECONDS, pause, resume, rotate landscape|portrait, network off|on, screenshot, record on|off, finger ok|wrong, quit";

        readonly MainActivity activity = new MainActivity();
        PopupPage[] shownPopups = new PopupPage[0];

        public void Start()
        {
            activity.Launch();
            Settle();
        }

        public void Print(string message)
        {
            var text = Screen.Read(activity).Text;
            Console.WriteLine(new string('-', 40));
            if (message != null)
            {
                Console.WriteLine("* " + message);
            }
            Console.WriteLine(text);
            Console.WriteLine(new string('-', 40));
        }

        public string Run(string line)
        {
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            var message = Do(command, rest);
            // A screen that keeps changing is shown once on the way, as a user would see it.
            if (!MainLoop.WaitForIdle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(1.5)))
            {
                Print("still working");
            }
            Settle();
            return message;
        }

        string Do(string command, string rest)
        {
            switch (command)
            {
                case "screen":
                    return null;
                case "tap":
                    var target = Screen.Read(activity).Find(rest);
                    if (target?.Tap == null)
                    {
                        return $"nothing to tap called '{rest}' on the screen";
                    }
                    // The item's handler is called straight on the main loop, with no touch
                    // events, hit testing or focus change as a finger on a device would bring.
                    MainLoop.Invoke(target.Tap);
                    return null;
                case "type":
                case "pick":
                    return Enter(command, rest);
                case "back":
                    return Back();
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                    return null;
                case "pause":
                    activity.MoveToBackground();
                    return "the app is in the background";
                case "resume":
                    activity.MoveToForeground();
                    return null;
                case "rotate":
                    var orientation = rest == "landscape" ? Orientation.Landscape : rest == "portrait" ? Orientation.Portrait : throw new ArgumentException("rotate landscape or rotate portrait");
                    return activity.Rotate(orientation) ? null : $"the app keeps the screen {activity.Resources.Configuration.Orientation.ToString().ToLowerInvariant()}";
                case "network":
                    Connectivity.SetNetworkAccess(rest == "off" ? NetworkAccess.None : rest == "on" ? NetworkAccess.Internet : throw new ArgumentException("network off or network on"));
                    return "network " + rest;
                case "screenshot":
                    return activity.ReportScreenCapture() ? "screenshot taken" : "screenshot taken; the app did not hear of it";
                case "record":
                    var heard = PhoneWindowManager.Instance.SetRecording(rest == "on" ? true : rest == "off" ? false : throw new ArgumentException("record on or record off"));
                    return "screen recording " + rest + (heard ? "" : "; the app did not hear of it");
                case "finger":
                    var prompt = BiometricPrompt.Showing;
                    if (prompt == null)
                    {
                        return "no fingerprint prompt is showing";
                    }
                    if (rest == "ok")
                    {
                        prompt.Succeed();
                        return "finger recognised";
                    }
                    if (rest == "wrong")
                    {
                        prompt.Fail();
                        return "finger not recognised";
                    }
                    throw new ArgumentException("finger ok or finger wrong");
                default:
                    return "unknown command. " + Help;
            }
        }

        // TARGET may have spaces: the longest leading words that name a field on the screen win.
        string Enter(string command, string rest)
        {
            var words = rest.Split(' ');
            var screen = Screen.Read(activity);
            for (var count = words.Length - 1; count >= 1; count--)
            {
                var item = screen.Find(string.Join(" ", words.Take(count)));
                var value = string.Join(" ", words.Skip(count));
                if (command == "type" && item?.Type != null)
                {
                    MainLoop.Invoke(() => item.Type(value));
                    return null;
                }
                if (command == "pick" && item?.Pick != null)
                {
                    MainLoop.Invoke(() => item.Pick(value));
                    return null;
                }
            }
            return $"no field to {command} into in '{rest}'";
        }

        string Back()
        {
            if (Browser.OpenedAddress != null)
            {
                Browser.OpenedAddress = null;
                return "left the browser";
            }
            if (BiometricPrompt.Showing != null)
            {
                BiometricPrompt.Showing.Dismiss();
                return null;
            }
            var alert = MainLoop.Invoke(() => activity.Platform.Alerts.LastOrDefault());
            if (alert != null)
            {
                alert.Answer(false);
                return null;
            }
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                MainLoop.Invoke(() => PopupNavigation.Instance.PopAsync());
                return null;
            }
            activity.PressBack();
            return null;
        }

        // Waits until the app is idle, and lays out popups that came or went meanwhile.
        void Settle()
        {
            for (var i = 0; i < 5; i++)
            {
                MainLoop.WaitForIdle(TimeSpan.FromMilliseconds(400), TimeSpan.FromSeconds(30));
                var popups = PopupNavigation.Instance.PopupStack.ToArray();
                if (popups.SequenceEqual(shownPopups))
                {
                    return;
                }
                MainLoop.Invoke(() =>
                {
                    foreach (var gone in shownPopups.Except(popups))
                    {
                        activity.Platform.DetachPage(gone);
                    }
                    foreach (var added in popups.Except(shownPopups))
                    {
                        activity.Platform.AttachPage(added);
                    }
                });
                shownPopups = popups;
            }
        }
    }
}
