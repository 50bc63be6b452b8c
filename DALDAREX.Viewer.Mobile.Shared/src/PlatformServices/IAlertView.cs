using System;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;


namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    /// <summary>
    /// Platform-neutral alert API so shared code needs no Xamarin.Forms page.
    /// Platform alert contract; the cancel button defaults to "OK".
    /// </summary>
    public interface IAlertView
    {
        void Show(string title, string message, string cancelTitle = "OK", Action cancelAction = null);
        void ShowError(string message, string cancelTitle = "OK");
    }
}
