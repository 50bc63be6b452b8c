using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    /// <summary>
    /// An entry drawn with a border by the platform.
    /// </summary>
    public class BorderedEntry : Entry
    {
    }
}
