/*
 * Static logging hub for the IPC library. Setup stores one callback and one minimum level for the
 * whole process, and each IpcLogger instance only adds its source prefix before forwarding.
 * Nothing is written until Setup supplies a callback, and the level defaults to Error. Instances
 * come from GetLogger, which names them after a type's short name, or from IpcLog, which has no
 * name. The Func overloads build the message only when the level passes.
 */
using System;

namespace Melranex.Communication.Ipc.Annotations.Logging
{
    /// <summary>
    /// The IPC library's log: messages at or above LogLevel go to the callback given to Setup.
    /// </summary>
    public class IpcLogger
    {
        /// <summary>
        /// Shared by all instances. It stays null until Setup runs, and while it is null ShouldLog
        /// is always false.
        /// </summary>
        private static Action<string, LogLevel, Exception> _callback;

        public static LogLevel LogLevel { get; set; } = LogLevel.Error;

        /// <summary>
        /// The logger without a source name.
        /// </summary>
        public static IpcLogger IpcLog { get; } = new IpcLogger(string.Empty);

        private readonly string _source;

        private IpcLogger(string source)
        {
            _source = source;
        }

        public static void Setup(Action<string, LogLevel, Exception> callback, LogLevel level)
        {
            _callback = callback;
            LogLevel = level;
        }

        /// <summary>
        /// With the default Error level, Warning and every level below it return false, while Error
        /// and Fatal pass.
        /// </summary>
        public static bool ShouldLog(LogLevel level) => _callback != null && level >= LogLevel;

        public static IpcLogger GetLogger(Type type) => new IpcLogger(type?.Name ?? string.Empty);

        /// <summary>
        /// A Type argument names the logger after that type rather than after the runtime type of
        /// the Type object. GetLogger(typeof(Foo)) and GetLogger(new Foo()) both give source "Foo",
        /// and null gives an unnamed logger.
        /// </summary>
        public static IpcLogger GetLogger(object source) => source is Type type ? GetLogger(type) : GetLogger(source?.GetType());

        public void Trace(string message, Exception exception = null, string function = null) => Write(LogLevel.Trace, message, exception, function);
        public void Debug(string message, Exception exception = null, string function = null) => Write(LogLevel.Debug, message, exception, function);
        public void Info(string message, Exception exception = null, string function = null) => Write(LogLevel.Info, message, exception, function);
        public void Warning(string message, Exception exception = null, string function = null) => Write(LogLevel.Warning, message, exception, function);
        public void Error(string message, Exception exception = null, string function = null) => Write(LogLevel.Error, message, exception, function);

        public void Debug(Func<string> message, Exception exception = null, string methodName = null) => Write(LogLevel.Debug, message, exception, methodName);
        public void Warning(Func<string> message, Exception exception = null, string methodName = null) => Write(LogLevel.Warning, message, exception, methodName);
        public void Error(Func<string> message, Exception exception = null, string methodName = null) => Write(LogLevel.Error, message, exception, methodName);

        private void Write(LogLevel level, Func<string> message, Exception exception, string function)
        {
            if (ShouldLog(level))
            {
                Write(level, message(), exception, function);
            }
        }

        /// <summary>
        /// The level is checked again here because the string overloads call this method directly.
        /// </summary>
        private void Write(LogLevel level, string message, Exception exception, string function)
        {
            if (!ShouldLog(level))
            {
                return;
            }
            // Source "Foo" with function "Run" gives "Foo.Run: msg", and source "Foo" alone gives
            // "Foo: msg". With an empty source and no function, the message is passed on
            // unchanged.
            var prefix = string.IsNullOrEmpty(function) ? _source : $"{_source}.{function}";
            _callback?.Invoke(string.IsNullOrEmpty(prefix) ? message : $"{prefix}: {message}", level, exception);
        }
    }
}
