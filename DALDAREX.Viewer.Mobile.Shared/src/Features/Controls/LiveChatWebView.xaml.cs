/*
 * Defines a WebView subclass that loads its XAML and carries a user name and email, both starting
 * as empty strings, never null.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class LiveChatWebView : WebView
    {
        public LiveChatWebView()
        {
            InitializeComponent();

            UsersName = string.Empty;
            UsersEmail = string.Empty;
        }

        public string UsersName { get; set; }
        public string UsersEmail { get; set; }
    }
}
