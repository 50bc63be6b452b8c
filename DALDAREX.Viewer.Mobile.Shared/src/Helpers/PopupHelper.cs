/*
 * Each method pushes a SuccessPopup with a fixed title and message onto Rg.Plugins.Popup's
 * navigation stack and returns the push task, so a caller can await it before going on.
 */
using System.Threading.Tasks;
using DALDAREX.Viewer.Mobile.Shared.Features.Popups;
using Rg.Plugins.Popup.Services;

namespace DALDAREX.Viewer.Mobile.Shared.Helpers
{
    /// <summary>
    /// Warnings shown over the current page when the screen is captured.
    /// </summary>
    public static class PopupHelper
    {
        public static Task ShowScreenshotPopup()
        {
            return PopupNavigation.Instance.PushAsync(new SuccessPopup("Screenshot Detected", "Screenshots of the classroom stream are not allowed. Taking one while logged in ends your session and is reported to your preschool."));
        }

        public static Task ShowScreenRecordingPopup()
        {
            return PopupNavigation.Instance.PushAsync(new SuccessPopup("Screen Recording Detected", "Recording the classroom stream is not allowed. Please stop recording to continue watching."));
        }
    }
}
