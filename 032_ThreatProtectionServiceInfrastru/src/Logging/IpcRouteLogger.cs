using System;
using Melranex.Communication.Ipc.Annotations.Logging;
using NLog;
using IpcLogLevel = Melranex.Communication.Ipc.Annotations.Logging.LogLevel;

namespace ThreatProtectionService.Infrastructure.Logging;

/// <summary>
/// Hands the IPC framework a callback that writes to NLog; from Info up, as the service log does.
/// </summary>
public class IpcRouteLogger : IIpcRouteLogger
{
    private static readonly ILogger Logger = LogManager.GetLogger("Ipc");

    public void Setup()
    {
        IpcLogger.Setup(Write, IpcLogLevel.Info);
    }

    private static void Write(string message, IpcLogLevel level, Exception exception)
    {
        var nlogLevel = level switch
        {
            IpcLogLevel.Trace => NLog.LogLevel.Trace,
            IpcLogLevel.Debug => NLog.LogLevel.Debug,
            IpcLogLevel.Info => NLog.LogLevel.Info,
            IpcLogLevel.Warning => NLog.LogLevel.Warn,
            _ => NLog.LogLevel.Error
        };
        Logger.Log(nlogLevel, exception, message);
    }
}
