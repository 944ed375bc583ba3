/*
 * Creates NLog-backed loggers by wrapping NLog loggers in Logger objects. The code is the same as
 * LorbeRel.Logging.LogProvider, but it sits in a different namespace.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using LorbeRel.Logging;

namespace LorbeRel.Core.Abstract.Log.Logging
{
    public static class LogProvider
    {
        /// <summary>
        /// A logger named after the calling class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLogger()
        {
            // NoInlining keeps the caller at StackFrame(1), so the logger takes the calling
            // class's full name. When no type is found, it is named "LogProvider".
            return new Logger(global::NLog.LogManager.GetLogger(new StackFrame(1).GetMethod()?.DeclaringType?.FullName ?? nameof(LogProvider)));
        }

        public static ILog GetLogger(string name)
        {
            return new Logger(global::NLog.LogManager.GetLogger(name));
        }
    }
}
