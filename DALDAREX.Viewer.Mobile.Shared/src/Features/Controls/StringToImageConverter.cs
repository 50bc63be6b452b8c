/*
 * Turns a bound string into a file-based ImageSource for one-way XAML bindings, and ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a string or null, because any other type fails the cast.
            return ImageSource.FromFile((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
