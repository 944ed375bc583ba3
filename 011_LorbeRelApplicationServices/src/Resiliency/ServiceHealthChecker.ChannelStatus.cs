using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Resiliency;

// The status probe the checker's updates read (the part of the partial class no part held).
public sealed partial class ServiceHealthChecker
{
    /// <summary>
    /// The controller's status, unless the service channel answers ready (asked with one retry):
    /// then AllChannelsReady, or PendingRestart when the restart check is on and the service asks
    /// for a restart.
    /// </summary>
    private async Task<ServiceStatus> GetServiceAndChannelStatus()
    {
        var newStatus = _serviceController.GetServiceStatus();

        if (await _retryPolicy.ExecuteAsync(() => _serviceChannelStatusClient.IsServiceReady()).ConfigureAwait(false))
        {
            if (!_config.CurrentValue.ServiceRestartCheckEnabled)
            {
                return ServiceStatus.AllChannelsReady;
            }

            var isServiceRestartRequested = await _serviceChannelStatusClient.IsRestartNeeded().ConfigureAwait(false);
            return isServiceRestartRequested ? ServiceStatus.PendingRestart : ServiceStatus.AllChannelsReady;
        }

        return newStatus;
    }
}
