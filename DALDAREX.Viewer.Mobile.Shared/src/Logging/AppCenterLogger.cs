/*
 * Implements ILogger on App Center: messages and errors become Analytics events, and exceptions go
 * to Crashes.
 */
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;

namespace DALDAREX.Viewer.Mobile.Shared.Logging
{
    public class AppCenterLogger : ILogger
    {
        public void Log(string toLog)
        {
            // The "Message: " and "Error: " prefixes keep the two kinds apart, since both land in
            // the same event stream.
            Analytics.TrackEvent($"Message: {toLog}");
        }

        public void LogError(string message, Dictionary<string, string> properties = null)
        {
            Analytics.TrackEvent($"Error: {message}", properties);
        }

        public void LogException(Exception e, Dictionary<string, string> properties = null)
        {
            Crashes.TrackError(e, properties);
        }
    }
}
