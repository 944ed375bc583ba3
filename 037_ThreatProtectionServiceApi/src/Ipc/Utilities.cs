/*
 * Registers one IPC command, MonitorDiagnostics, that calls the process diagnostics logger, and
 * removes it again on Dispose.
 */
using Melranex.Communication.Pipes.PubSub;
using ThreatProtection.Contracts;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Api.Ipc;

public class Utilities : IDisposable
{
    private readonly IProcessDiagnosticsLogger _diagnosticsLogger;
    private readonly ICommandTarget _command;

    public Utilities(
        IProcessDiagnosticsLogger diagnosticsLogger,
        ICommandTarget command
    )
    {
        _diagnosticsLogger = diagnosticsLogger;
        _command = command;

        _command.Add<MonitorDiagnostics>(MonitorProcessDiagnostics);
    }

    /// <summary>
    /// Returns a completed task right after the call, so a logger exception is thrown synchronously
    /// to the caller.
    /// </summary>
    private Task MonitorProcessDiagnostics(MonitorDiagnostics _, CancellationToken ct)
    {
        _diagnosticsLogger.MonitorDiagnostics();
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _command.Remove<MonitorDiagnostics>();
    }
}
