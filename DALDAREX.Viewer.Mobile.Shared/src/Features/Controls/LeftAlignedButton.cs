/*
 * Defines a Button subtype that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public class LeftAlignedButton : Button { }
}
