/*
 * Bridges the named-pipe gRPC transport's logging into the IPC logger. Setup registers
 * LoggerCallback with NamedPipesLogger, passing the chosen level translated into the transport's
 * enum. Each transport message then goes back through the reverse translation, is filtered by
 * IpcLogger.ShouldLog, and is routed to the IpcLog method for its level. The two ConvertLogLevels
 * overloads are mirror mappings that pair Info with Information and Fatal with Critical.
 */
using System;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Grpc.NamedPipes.Logging;

namespace Melranex.Communication.Ipc.Core.Utils
{
    public static class NamedPipesLogging
    {
        /// <summary>
        /// The caller's level is translated into the transport enum before registration, so Info is
        /// sent as Information and Fatal as Critical.
        /// </summary>
        public static void Setup(Melranex.Communication.Ipc.Annotations.Logging.LogLevel level)
        {
            NamedPipesLogger.Setup(LoggerCallback, ConvertLogLevels(level));
        }

        /// <summary>
        /// NamedPipesLogger calls this for each transport log event once Setup has run. It filters
        /// first, so a suppressed message costs only the level check.
        /// </summary>
        private static void LoggerCallback(string message, Melranex.Grpc.NamedPipes.Logging.LogLevel level, Exception ex)
        {
            // This call resolves to the overload taking the transport level, turning it back into
            // the IPC enum for ShouldLog. A level outside the six mapped ones throws
            // ArgumentOutOfRangeException from inside the callback.
            if (!IpcLogger.ShouldLog(ConvertLogLevels(level)))
            {
                return;
            }
            // The message and exception are passed together to the chosen IpcLog method.
            switch (level)
            {
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Trace:
                    Melranex.Communication.Ipc.Annotations.Logging.IpcLogger.IpcLog.Error(message, ex);
                    break;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Warning:
                    Melranex.Communication.Ipc.Annotations.Logging.IpcLogger.IpcLog.Warning(message, ex);
                    break;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Debug:
                    Melranex.Communication.Ipc.Annotations.Logging.IpcLogger.IpcLog.Debug(message, ex);
                    break;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Information:
                    Melranex.Communication.Ipc.Annotations.Logging.IpcLogger.IpcLog.Info(message, ex);
                    break;
                // Critical messages are written through Error, together with error messages.
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Critical:
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Error:
                    Melranex.Communication.Ipc.Annotations.Logging.IpcLogger.IpcLog.Error(message, ex);
                    break;
            }
        }

        /// <summary>
        /// The two overloads differ only in parameter type, so the argument's enum picks the
        /// direction. Keep both in step, or a level that converts one way will throw on the way
        /// back.
        /// </summary>
        private static Melranex.Grpc.NamedPipes.Logging.LogLevel ConvertLogLevels(Melranex.Communication.Ipc.Annotations.Logging.LogLevel level)
        {
            switch (level)
            {
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Trace:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Trace;
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Warning:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Warning;
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Debug:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Debug;
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Info:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Information;
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Error:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Error;
                case Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Fatal:
                    return Melranex.Grpc.NamedPipes.Logging.LogLevel.Critical;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }

        /// <summary>
        /// Inverse of the mapping above: Critical returns to Fatal and Information to Info, so a
        /// round trip gives back the starting level for all six paired values.
        /// </summary>
        private static Melranex.Communication.Ipc.Annotations.Logging.LogLevel ConvertLogLevels(Melranex.Grpc.NamedPipes.Logging.LogLevel level)
        {
            switch (level)
            {
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Trace:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Trace;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Warning:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Warning;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Debug:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Debug;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Information:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Info;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Error:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Error;
                case Melranex.Grpc.NamedPipes.Logging.LogLevel.Critical:
                    return Melranex.Communication.Ipc.Annotations.Logging.LogLevel.Fatal;
                default:
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
