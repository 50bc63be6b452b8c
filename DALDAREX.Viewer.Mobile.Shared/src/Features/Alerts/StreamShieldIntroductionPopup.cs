/*
 * Code-built popup with a header, a paragraph on the screen-capture rule and a button that closes
 * it, on a white, padded panel centred vertically.
 */
using Rg.Plugins.Popup.Services;
using DALDAREX.Viewer.Mobile.Shared.Features.Controls;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Alerts
{
    /// <summary>
    /// Introduces the screen-capture protection right after login.
    /// </summary>
    public class StreamShieldIntroductionPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public StreamShieldIntroductionPopup()
        {
            var closeButton = new Button { Text = "Got It" };
            // Pops with animation, which closes the topmost popup; that is this one while it is on
            // top.
            closeButton.Clicked += async (sender, e) => await PopupNavigation.Instance.PopAsync(true);

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Padding = 20,
                Children =
                {
                    new HeaderLabel { Text = "Stream Shield" },
                    new Label { Text = "Stream Shield protects the children in your classroom. Taking a screenshot or recording the screen while you are logged in ends your session and is reported to your preschool." },
                    closeButton
                }
            };
        }
    }
}
