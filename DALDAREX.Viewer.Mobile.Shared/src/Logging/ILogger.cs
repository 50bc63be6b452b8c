/*
 * Logging contract for plain text, error messages and exceptions.
 */
using System;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Logging
{
    public interface ILogger
    {
        void Log(string toLog);
        /// <summary>
        /// Properties may be left out, in which case the argument is null.
        /// </summary>
        void LogError(string message, Dictionary<string, string> properties = null);
        void LogException(Exception e, Dictionary<string, string> properties = null);
    }
}
