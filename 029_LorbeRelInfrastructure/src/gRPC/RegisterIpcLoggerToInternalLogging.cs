/*
 * Routes the IPC library's internal log messages into the application's "GRPC" logger and sets the
 * pipe name pattern the library uses. The pattern is set first, then the IPC log level and a
 * callback. The callback maps IPC levels to the application's levels and replaces the message with
 * a short exception summary whenever an exception is attached.
 */
using System;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using IpcLogLevel = Melranex.Communication.Ipc.Annotations.Logging.LogLevel;
using LogLevel = Melranex.Logging.Abstractions.LogLevel;

namespace LorbeRel.Infrastructure.gRPC;

[Obsolete("Fix. Inject ILogger into ipc pckg")]
public static class RegisterIpcLoggerToInternalLogging
{
    public static void SetupLoggerAndIpcPipes()
    {
        SetDefaultLorbeRelOptions();
        IpcLogger.LogLevel = IpcLogLevel.Info;
        IpcLogger.Setup(
            (message, level, ex) =>
                _log.Log(MapLogLevel(level),
                    ex is null ? message : GenerateMessageContent(ex)),
            IpcLogLevel.Error);
    }

    private static string GenerateMessageContent(Exception ex)
    {
        if (ex is MelranexClientGrpcException grpcException)
        {
            // Example result: "MelranexClientGrpcException. Error: <code>: <message>." built from
            // the exception's Code and Message.
            return string.Format("{0}. Error: {1}: {2}.", ex.GetType().Name, grpcException.Code, grpcException.Message);
        }

        return ex.GetType().Name + ". Error: " + ex.Message + ";";
    }

    private static LogLevel MapLogLevel(IpcLogLevel ipcLogLevel)
    {
        switch (ipcLogLevel)
        {
            case IpcLogLevel.Error:
                return LogLevel.Error;
            case IpcLogLevel.Info:
                return LogLevel.Info;
            case IpcLogLevel.Debug:
                return LogLevel.Debug;
            case IpcLogLevel.Trace:
                return LogLevel.Trace;
        }

        // Any IPC level not listed falls back to Error.
        return LogLevel.Error;
    }

    private static void SetDefaultLorbeRelOptions()
    {
        IpcOptions.Instance.PipesPattern = "DraviRel*";
    }

    private static readonly ILog _log = LogProvider.GetLogger("GRPC");
}
