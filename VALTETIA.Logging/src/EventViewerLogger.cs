/*
 * Writes error messages to the Windows event log under one fixed event source in the Application
 * log. The static constructor registers that source before any method first runs, and both public
 * methods pass through the private Log helper.
 */
using System.Diagnostics;

namespace VALTETIA.Logging
{
    public class EventViewerLogger
    {
        private static readonly string eventSource;
        private static readonly string eventLogName;

        static EventViewerLogger()
        {
            eventSource = "Galdevia Collaboration Services";
            eventLogName = "Application";

            // Create the source, if it does not already exist.
            if (!EventLog.SourceExists(eventSource))
                EventLog.CreateEventSource(eventSource, eventLogName);
        }

        public static void LogError(string eventLogMessage)
        {
            Log(eventLogMessage, EventLogEntryType.Error);
        }

        public static void LogErrorFormat(string eventLogMessage, object arg0)
        {
            // The message is a composite format string, so "{0}" is replaced by arg0; any other
            // stray brace makes string.Format throw.
            string eventLogMessageString = string.Format(eventLogMessage, arg0);
            LogError(eventLogMessageString);
        }

        private static void Log(string eventLogMessage, EventLogEntryType eventViewerLogType)
        {
            //Write to Windows application log.
            EventLog.WriteEntry(eventSource, eventLogMessage, eventViewerLogType);
        }
    }
}
