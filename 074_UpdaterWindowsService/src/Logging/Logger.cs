/*
 * Writes log messages to the Windows Event Log behind a process-wide ILogService instance.
 * GetLogger returns whatever ConfigureLogger stored, or builds an event-log Logger on its first
 * call, so ConfigureLogger must run before that first call to take effect. Each level maps to an
 * entry type and a fixed event id, with separate ids when an exception is attached.
 */
using System.Diagnostics;
using Melranex.Common.Logging.Interfaces;

namespace UpdaterWindowsService.Logging
{
    internal class Logger : ILogService
    {
        /// <summary>
        /// The event id encodes both level and whether an exception was included, e.g. Error with
        /// an exception writes id 6 and Error without one writes id 5.
        /// </summary>
        private const int InfoEventId = 2;
        private const int DebugEventId = 1;
        private const int TraceEventId = 0;
        private const int WarningEventIdMessage = 3;
        private const int WarningEventIdException = 4;
        private const int ErrorEventIdMessage = 5;
        private const int ErrorEventIdException = 6;
        private const int ErrorEventIdFatal = 7;
        private const int ErrorEventIdFatalMessage = 8;

        /// <summary>
        /// Shared by all callers; filled by ConfigureLogger or lazily by GetLogger.
        /// </summary>
        private static ILogService _instance;

        private readonly EventLog _eventLog;

        private Logger(string logName, string sourceName)
        {
            // CreateEventSource throws if the source is already registered, so it only runs when
            // the source is missing.
            if (!EventLog.SourceExists(sourceName))
            {
                EventLog.CreateEventSource(sourceName, logName);
            }

            _eventLog = new EventLog(logName, ".", sourceName)
            {
                Log = logName
            };
        }

        internal static void ConfigureLogger(ILogService logger)
        {
            _instance = logger;
        }

        public static ILogService GetLogger()
        {
            // Only the first call with nothing configured creates the default instance; later
            // calls reuse it.
            if (_instance is null)
            {
                _instance = new Logger("MelranexUpdate", "MelranexUpdate");
            }
            return _instance;
        }

        public void Fatal(System.Exception ex, string message = null)
        {
            // A null or empty message logs just the exception text under id 7 instead of 8.
            if (!string.IsNullOrEmpty(message))
            {
                _eventLog.WriteEntry($"{message}\nException: {ex}", EventLogEntryType.Error, ErrorEventIdFatalMessage);
            }
            else
            {
                _eventLog.WriteEntry(ex.ToString(), EventLogEntryType.Error, ErrorEventIdFatal);
            }
        }

        public void Error(string message, System.Exception ex = null)
        {
            if(ex!= null)
            {
                _eventLog.WriteEntry($"{message}\nException: {ex}", EventLogEntryType.Error, ErrorEventIdException);
            }
            else
            {
                _eventLog.WriteEntry(message, EventLogEntryType.Error, ErrorEventIdMessage);
            }
        }

        public void Warning(string message, System.Exception ex = null)
        {
            if(ex!= null)
            {
                _eventLog.WriteEntry($"{message}\nException: {ex}", EventLogEntryType.Warning, WarningEventIdException);
            }
            else
            {
                _eventLog.WriteEntry(message, EventLogEntryType.Warning, WarningEventIdMessage);
            }
        }

        public void Info(string message)
        {
            _eventLog.WriteEntry(message, EventLogEntryType.Information, InfoEventId);
        }

        public void Debug(string message)
        {

        }

        public void Trace(string message)
        {
            // Trace shares the Information type with Info and is told apart only by id 0.
            _eventLog.WriteEntry(message, EventLogEntryType.Information, TraceEventId);
        }
    }
}
