/*
 * Navigation page that applies a purple bar and background, with white bar text, to any root page
 * it is given.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Navigation
{
    public class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage(Page root) : base(root)
        {
            BarBackgroundColor = Colors.Purple;
            BarTextColor = Color.White;
            BackgroundColor = Colors.Purple;
        }
    }
}
