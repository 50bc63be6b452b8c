/*
 * Popup that shows a caller-supplied header and message in two labels. It removes the top popup,
 * with animation, when its close handler is invoked.
 */
using Rg.Plugins.Popup.Services;
using System;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Popups
{
    public partial class SuccessPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public SuccessPopup(string header, string message)
        {
            InitializeComponent();
            HeaderLabel.Text = header;
            MessageLabel.Text = message;
        }

        public async void CloseClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
