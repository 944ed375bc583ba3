/*
 * Hands out ILog wrappers over NLog loggers and holds an optional replacement for the default
 * logger. It also reads back the lines kept by the in-memory target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Melranex.Logging.Abstractions;
using NLog;
using NLog.Targets;

namespace Melranex.Logging
{
    public static class LogProvider
    {
        private static ILog _defaultLogger;

        static LogProvider()
        {
            // Hiding both assemblies makes NLog skip the wrapper frames, so ${callsite} shows the
            // application method that logged.
            LogManager.AddHiddenAssembly(typeof(ILog).Assembly);
            LogManager.AddHiddenAssembly(typeof(LogProvider).Assembly);
        }

        public static ILog GetCurrentClassLogger()
        {
            // Without an override, each call creates a new Logger that resolves its NLog logger
            // from the stack on first use.
            return _defaultLogger ?? new Logger();
        }

        public static ILog GetLogger(Type type)
        {
           return new Logger(LogManager.GetLogger(type.FullName));
        }

        public static ILog GetLogger(string name)
        {
            return new Logger(LogManager.GetLogger(name));
        }

        public static void SetCurrentClassLogger(ILog log)
        {
            _defaultLogger = log;
        }

        public static string[] GetAppLoggingCache()
        {
            // Returns an empty array when there is no configuration or no target carrying the
            // memory target's name.
            var memoryTarget =
                LogManager.Configuration?.AllTargets?.FirstOrDefault(
                    x => !String.IsNullOrWhiteSpace(x.Name) &&
                         x.Name.Equals(LoggerConstants.LoggingMemoryTarget)) as MemoryTarget;

            return memoryTarget != null ? GetAppLogs(memoryTarget.Logs) : Array.Empty<string>();
        }
        private static string[] GetAppLogs(IList<string> listMessages)

        {
            var messages = new List<string>(listMessages.Count);
            for (int i = 0; i < listMessages.Count; i++)
            {
                try
                {
                    string message = listMessages[i];
                    messages.Add(message);
                }

                catch
                {
                    // On any read failure the copy stops and returns the lines already taken.
                    break;
                }
            }

            return messages.ToArray();
        }



        internal static ILogger GetNlog()
        {
            // Names the logger after the declaring type of the method two frames up the stack.
            var callingClassName = new StackFrame(2).GetMethod()
                .DeclaringType?.FullName;
            return LogManager.GetLogger(callingClassName);
        }
    }
}
