/*
 * Central palette of fixed Xamarin.Forms colours, exposed as static read-only properties so every
 * page draws from the same values.
 */
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Helpers
{
    public static class Colors
    {
        /// <summary>
        /// Each property is expression-bodied, so every read parses its hex string again and
        /// returns a new Color; nothing is cached.
        /// </summary>
        public static Color StatusBarPurple => Color.FromHex("#2e0d4a");
        public static Color Purple => Color.FromHex("#3e1163");
        public static Color LightPurple => Color.FromRgb(143, 85, 199);
        public static Color DarkPurple => Color.FromHex("#3D2667");
        public static Color LightGrey => Color.FromHex("#CCC");
        public static Color Green => Color.FromHex("#296e6b");
        public static Color Yellow => Color.FromHex("#FBF0B4");
        public static Color Blue => Color.FromHex("#4eb6de");
        public static Color LightBlue => Color.FromHex("#2DE5FF");
		public static Color LightYellow => Color.FromHex("#fbf1b4");
	}
}
