using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    /// <summary>
    /// An entry drawn without the platform's underline.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
