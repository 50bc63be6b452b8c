// Stand-in for the App Center analytics service (Microsoft.AppCenter), which is not rebuilt here:
// each call is written as a line to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void SetUserId(string userId)
        {
            Console.Error.WriteLine($"[AppCenter] user id: {userId}");
        }

        internal static string Format(IDictionary<string, string> properties)
        {
            return properties == null ? string.Empty : " " + string.Join(", ", properties.Select(x => x.Key + "=" + x.Value));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Nothing is queued or uploaded here, unlike App Center, which batches events and sends
        /// them to its service.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"[AppCenter] event: {name}{AppCenter.Format(properties)}");
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.Error.WriteLine($"[AppCenter] error: {exception}{AppCenter.Format(properties)}");
        }
    }
}
