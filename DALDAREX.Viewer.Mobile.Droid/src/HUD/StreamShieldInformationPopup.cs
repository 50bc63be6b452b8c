/*
 * Code-built popup with a bold title, an explanatory paragraph and a Close button, stacked on a
 * white, padded panel that is centred vertically.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Droid.HUD
{
    /// <summary>
    /// Explains the Stream Shield notice shown under the video.
    /// </summary>
    public class StreamShieldInformationPopup : PopupPage
    {
        public StreamShieldInformationPopup()
        {
            var closeButton = new Button { Text = "Close" };
            // Pops the topmost page from the popup stack, which is this popup while it is the last
            // one pushed.
            closeButton.Clicked += async (sender, e) => await PopupNavigation.Instance.PopAsync();

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Padding = 20,
                Children =
                {
                    new Label { Text = "Stream Shield", FontAttributes = FontAttributes.Bold, FontSize = 20 },
                    new Label { Text = "Stream Shield Technology protects the children in the classroom: taking a screenshot or recording the screen while you watch ends your session and is reported to your preschool." },
                    closeButton
                }
            };
        }
    }
}
