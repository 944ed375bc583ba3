/*
 * Checks every ten minutes that the updater service still answers, and raises HeartbeatFailed when
 * it does not. Start hands the periodic task a callback that asks the session manager for a client
 * and sends a heartbeat carrying the product's name and version. A missing client, an unsuccessful
 * result or any exception each count as a failure; the session manager subscribes to the event and
 * rebuilds its connection in response.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.UpdateService.Data.Json;
using LorbeRel.Infrastructure.Windows.Updater.Product;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

public class UpdaterServiceHeartbeatChecker : IUpdaterServiceHeartbeatChecker, IDisposable
{
    private static readonly TimeSpan _heartBeatTimerInterval = TimeSpan.FromMinutes(10);

    private readonly ILogger _logger;
    private readonly IProductInfoProvider _productInfoProvider;
    private readonly IPeriodicTask _heartBeatPeriodicTask;

    public event EventHandler? HeartbeatFailed;

    public UpdaterServiceHeartbeatChecker(
        IProductInfoProvider productInfoProvider,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<UpdaterServiceHeartbeatChecker> logger)
    {
        _productInfoProvider = productInfoProvider;
        _logger = logger;
        _heartBeatPeriodicTask = periodicTaskFactory.Create(_heartBeatTimerInterval);
    }

    public void Start(IUpdateServiceClientSessionManager serviceClientSessionManager)
    {
        // The session manager is captured by the callback, so every tick queries that same
        // instance.
        _heartBeatPeriodicTask.Start(_ => OnHeartbeatTimerTick(serviceClientSessionManager), false);
    }

    private async Task OnHeartbeatTimerTick(IUpdateServiceClientSessionManager serviceClientSessionManager)
    {
        var result = await CheckHeartbeat(serviceClientSessionManager);
        if (!result)
        {
            HeartbeatFailed?.Invoke(this, EventArgs.Empty);
        }
    }

    private async Task<bool> CheckHeartbeat(IUpdateServiceClientSessionManager serviceClientSessionManager)
    {
        try
        {
            // Getting the client can itself trigger initialization, so a tick may rebuild a
            // missing connection before any heartbeat is sent.
            var client = await serviceClientSessionManager.GetUpdaterServiceIpcClient();
            if (client is null)
            {
                // A null client means initialization failed; reporting failure makes the session
                // manager try again through its reinitialize path.
                return false;
            }
            
            var result = await client.Heartbeat(
                    new()
                    {
                        Name = _productInfoProvider.Name,
                        Version = _productInfoProvider.AppVersion
                    });

            return result.IsSuccess;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while trying to get a heartbeat");
            return false;
        }
    }

    /// <summary>
    /// Stops the periodic task; subscribers to HeartbeatFailed are not removed here.
    /// </summary>
    public void Dispose()
    {
        _heartBeatPeriodicTask.Dispose();
    }
}
