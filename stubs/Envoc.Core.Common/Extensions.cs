// Stand-in for the maker's common library (Envoc.Core.Common): string helpers and the
// validation marker the app's commands use.
using System;

namespace Envoc.Core.Common.Extensions
{
    public static class StringExtensions
    {
        public static string ConvertNullToEmptyString(this string value)
        {
            return value ?? string.Empty;
        }
    }
}

namespace Envoc.Core.Common.Validation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class IgnoreValidationAttribute : Attribute
    {
    }
}
