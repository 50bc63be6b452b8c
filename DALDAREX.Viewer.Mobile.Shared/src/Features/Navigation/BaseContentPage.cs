/*
 * Base page that sets an empty back-button title for pages pushed on top of it. On iOS it also
 * keeps the page's content inside the safe area.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Navigation
{
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            this.On<iOS>().SetUseSafeArea(true);
        }
    }
}
