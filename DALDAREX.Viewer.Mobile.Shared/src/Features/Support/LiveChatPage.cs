/*
 * Builds a chat web view whose source URL carries the current user's name and e-mail as escaped
 * query parameters.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    /// <summary>
    /// The support chat, opened with the signed-in user's name and e-mail.
    /// </summary>
    public class LiveChatPage : ContentPage
    {
        public LiveChatPage()
        {
            Title = "Live Chat";
            var user = App.CurrentUserState;
            // A missing user or field becomes an empty string, so Uri.EscapeDataString never
            // receives null, which it would reject.
            var chat = new LiveChatWebView { UsersName = user?.Name ?? string.Empty, UsersEmail = user?.Email ?? string.Empty };
            chat.Source = $"https://api.streamviewer.example/app/live-chat?name={Uri.EscapeDataString(chat.UsersName)}&email={Uri.EscapeDataString(chat.UsersEmail)}";
            Content = chat;
        }
    }
}
