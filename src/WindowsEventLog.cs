/*
 * Writes one entry to the Windows Application log under the given source name, registering that
 * source first if it does not exist yet, with event id 0.
 */
using System.Diagnostics;

namespace Utilities
{
    public class WindowsEventLog
    {
        public static void Create(EventLogEntryType type, string applicationName, string eventText)
        {
            string eventLog = "Application";
            if (!EventLog.SourceExists(applicationName))
                EventLog.CreateEventSource(applicationName, eventLog);

            EventLog.WriteEntry(applicationName, eventText, type, 0);
        }
    }
}
