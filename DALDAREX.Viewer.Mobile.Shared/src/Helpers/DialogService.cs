/*
 * Static wrapper that forwards loading, error and success popups to the shared Acr.UserDialogs
 * instance, so callers need no reference to the library.
 */
using Acr.UserDialogs;

namespace DALDAREX.Viewer.Mobile.Shared.Helpers
{
    public static class DialogService
    {
        public static void ShowLoading()
        {
            UserDialogs.Instance.ShowLoading();
        }

        public static void ShowLoading(string loadingMessage)
        {
            UserDialogs.Instance.ShowLoading(loadingMessage);
        }

        /// <summary>
        /// Pairs with either ShowLoading overload; the loading indicator stays on screen until this
        /// is called.
        /// </summary>
        public static void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
        }

        public static void ShowError(string errorMessage)
        {
            UserDialogs.Instance.ShowError(errorMessage);
        }

        public static void ShowSuccess(string successMessage)
        {
			UserDialogs.Instance.ShowSuccess(successMessage);
        }

        /// <summary>
        /// timeOut is passed unchanged to the library, which decides how long the popup stays.
        /// </summary>
        public static void ShowSuccess(string successMessage, int timeOut)
        {
            UserDialogs.Instance.ShowSuccess(successMessage, timeOut);
        }
    }
}
