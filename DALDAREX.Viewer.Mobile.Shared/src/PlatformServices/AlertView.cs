using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    /// <summary>
    /// Dialogs are marshalled to the main thread, so these return before the user dismisses them;
    /// a cancel action runs once the dialog is dismissed.
    /// </summary>
    public class AlertView : IAlertView
    {
        public void Show(string title, string message, string cancelTitle = "OK", Action cancelAction = null)
        {
            App.ShowDialog(title, message, cancelTitle, cancelAction);
        }

        public void ShowError(string message, string cancelTitle = "OK")
        {
            // Errors always use the fixed title "Oops".
            App.ShowDialog("Oops", message, cancelTitle);
        }
    }
}
