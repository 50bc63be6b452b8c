/*
 * Editor subclass that only starts with black text on a white background.
 */
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public class BorderedEditor : Editor
    {
        public BorderedEditor()
        {
            TextColor = Color.Black;
            BackgroundColor = Color.White;
        }
    }
}
