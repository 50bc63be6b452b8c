/*
 * Formats and checks phone numbers and e-mail addresses held as strings. AsPhoneNumber produces
 * exactly the shape that IsValidPhoneNumber accepts.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace DALDAREX.Viewer.Mobile.Shared.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Formats ten digits (an optional leading 1 dropped) as (225) 555-0134; anything else is
        /// returned unchanged.
        /// </summary>
        public static string AsPhoneNumber(this string value)
        {
            // For example, "+1 225.555.0134" yields 12255550134, which drops its leading 1 and
            // formats as (225) 555-0134. Null input gives no digits and is returned as null.
            var digits = new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.Length == 11 && digits[0] == '1')
            {
                digits = digits.Substring(1);
            }

            return digits.Length == 10 ? $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}" : value;
        }

        public static bool IsValidEmail(this string value)
        {
            // Only a loose shape check: a single @, no whitespace, and a dot with text on both
            // sides after the @.
            return value != null && Regex.IsMatch(value, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static bool IsValidPhoneNumber(this string value)
        {
            return value != null && Regex.IsMatch(value, @"^\(\d{3}\) \d{3}-\d{4}$");
        }
    }
}
