using System;

namespace DALDAREX.Viewer.Mobile.Shared.PlatformServices
{
    /// <summary>
    /// Platform alert contract; the cancel button defaults to "OK".
    /// </summary>
    public interface IAlertView
    {
        void Show(string title, string message, string cancelTitle = "OK", Action cancelAction = null);
        void ShowError(string message, string cancelTitle = "OK");
    }
}
