/*
 * Stops a fixed Windows service on request, reached either by a ServiceStop command registered
 * with the command target at construction or by the direct Stop call. Both routes hand off to
 * StopService, which queues the stop on background threads and returns at once. Errors only reach
 * the log. Dispose unregisters the command handler.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using ThreatProtection.Contracts.WinServiceManager;

namespace ThreatProtectionService.Api.Ipc;

public class WinServiceManager : IWinServiceManager, IServe<IWinServiceManager>, IServeAny
{
    private readonly ILogger<WinServiceManager> _log;
    private readonly ICommandTarget _commandTarget;

    public WinServiceManager(ILogger<WinServiceManager> log, ICommandTarget commandTarget)
    {
        _log = log;
        _commandTarget = commandTarget;
        // The handler stays registered until Dispose removes it.
        _commandTarget.Add<ServiceStop>(Stop);
    }

    private Task Stop(ServiceStop cmd, CancellationToken ct)
    {
        StopService();
        return Task.CompletedTask;
    }

    [Obsolete("This method is temporary kept only for fallback if ICommand doesn't work")]
    public Task<CommandResponseDto> Stop()
    {
        StopService();
        // Success is returned before the stop has run, so it only means the request was queued.
        return Task.FromResult(new CommandResponseDto { State = ResponseState.Success });
    }

    private async void StopService()
    {
        try
        {
            await Task.Run(() =>
            {
                _log.LogInformation("Quiting the service");
                // This inner task is not awaited, so the outer await ends right after logging and
                // stop errors are caught and logged inside it.
                Task.Run(() =>
                {
                    try
                    {
                        var service = new ServiceController("dravirel-threatprotection-service");
                        // A service that is already stopping or stopped is left alone.
                        if (service.Status != ServiceControllerStatus.StopPending && service.Status != ServiceControllerStatus.Stopped)
                        {
                            service.Stop();
                        }
                    }
                    catch (Exception e)
                    {
                        _log.LogError(e, "Failed to stop Threat Protection Service");
                    }
                });
            });
        }
        catch (Exception e)
        {
            _log.LogErrorReport(e, e.Message);
        }
    }

    public void Dispose()
    {
        _commandTarget.Remove<ServiceStop>();
    }
}
