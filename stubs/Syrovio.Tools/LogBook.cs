// Stand-in for the maker's Syrovio.Tools.Logging library: only the members this program calls.
using System;
using System.Diagnostics;

namespace Syrovio.Tools.Logging
{
    public enum LogType
    {
        Error,
    }

    /// <summary>
    /// Writes log entries to System.Diagnostics.Trace.
    /// </summary>
    public static class LogBook
    {
        public static void Add(LogType type, Exception exception)
        {
            Trace.WriteLine(type + ": " + exception);
        }
    }
}
