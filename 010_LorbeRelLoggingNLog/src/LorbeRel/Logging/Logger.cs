/*
 * Adapts one NLog logger to the ILog interface: each method forwards to the NLog call of the same
 * level, and overloads that take the message before the exception are reordered into NLog's
 * exception-first form. The logger is fixed at construction. The parameterless constructor names
 * it after the declaring type of the method one stack frame up, or "Logger" when that type cannot
 * be read. The static constructor runs once per process, before any instance exists.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LorbeRel.Logging
{
    /// <summary>
    /// Both logging interfaces over one NLog logger.
    /// </summary>
    public class Logger : LorbeRel.Core.Abstract.Log.Logging.ILog
    {
        /// <summary>
        /// Every call goes to this NLog logger; it is set once in a constructor and never replaced.
        /// </summary>
        private readonly global::NLog.ILogger _logger;

        /// <summary>
        /// Hidden, so NLog's ${callsite} names the class that called this wrapper.
        /// </summary>
        static Logger()
        {
            // Runs once, before the first instance is created, so every Logger is already hidden
            // when it first logs.
            global::NLog.LogManager.AddHiddenAssembly(typeof(Logger).Assembly);
        }

        /// <summary>
        /// The caller chooses the NLog logger; a null one fails only when a logging method is
        /// called.
        /// </summary>
        public Logger(global::NLog.ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Used by the container: named after the class that creates it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Logger()
            : this(global::NLog.LogManager.GetLogger(new StackFrame(1).GetMethod()?.DeclaringType?.FullName ?? nameof(Logger)))
        {
        }

        public void Debug(string message) => _logger.Debug(message);
        /// <summary>
        /// The args go to NLog as values for the message template; nothing is formatted here.
        /// </summary>
        public void Debug(string message, params object[] args) => _logger.Debug(message, args);
        public void Info(string message) => _logger.Info(message);
        public void Info(string message, params object[] args) => _logger.Info(message, args);
        /// <summary>
        /// Same call as Info(message, args); only the name differs.
        /// </summary>
        public void InfoFormat(string format, params object[] args) => _logger.Info(format, args);
        public void Warn(string message) => _logger.Warn(message);
        public void Warn(string message, params object[] args) => _logger.Warn(message, args);
        // NLog takes the exception first.
        public void Warn(string message, Exception exception) => _logger.Warn(exception, message);
        /// <summary>
        /// Same forwarding as the Warn(message, exception) overload above.
        /// </summary>
        public void WarnException(string message, Exception exception) => _logger.Warn(exception, message);
        public void Error(string message) => _logger.Error(message);
        public void Error(string message, params object[] args) => _logger.Error(message, args);
        public void Error(string message, Exception exception) => _logger.Error(exception, message);
        public void Error(string message, Exception exception, params object[] args) => _logger.Error(exception, message, args);
        public void Error(Exception exception) => _logger.Error(exception);
        public void ErrorFormat(string format, params object[] args) => _logger.Error(format, args);
        /// <summary>
        /// Same call as Error(message, exception, args).
        /// </summary>
        public void ErrorException(string message, Exception exception, params object[] args) => _logger.Error(exception, message, args);
        public void Fatal(string message) => _logger.Fatal(message);
    }
}
