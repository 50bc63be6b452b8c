// Stand-in for Acr.UserDialogs, which no registry serves: keeps the loading text shown and the
// last toast, which the phone stand-in shows on screen.
namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();

        void ShowError(string message, int timeoutMillis = 2000);

        void ShowSuccess(string message, int timeoutMillis = 2000);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        public string LoadingText { get; private set; }

        public string LastToast { get; private set; }

        public void ShowLoading(string title = null)
        {
            this.LoadingText = title ?? "Loading...";
        }

        public void HideLoading()
        {
            this.LoadingText = null;
        }

        public void ShowError(string message, int timeoutMillis = 2000)
        {
            this.LastToast = "Error: " + message;
        }

        public void ShowSuccess(string message, int timeoutMillis = 2000)
        {
            this.LastToast = "Success: " + message;
        }
    }
}
