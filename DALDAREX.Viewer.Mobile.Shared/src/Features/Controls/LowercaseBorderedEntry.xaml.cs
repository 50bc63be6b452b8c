/*
 * Defines a BorderedEntry subclass that sets its keyboard after InitializeComponent to turn off
 * auto-capitalization, overriding any keyboard its XAML sets.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class LowercaseBorderedEntry : BorderedEntry
    {
        public LowercaseBorderedEntry()
        {
            InitializeComponent();
            Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
        }
    }
}
