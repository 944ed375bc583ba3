/*
 * Keeps the app's VPN connection state in step with the background service's state every 10
 * seconds, once OnAfterInit starts the periodic task. Each run compares the two states and
 * resynchronizes only when one says Connected and the other says Disconnected. If the comparison
 * throws, it retries once, but only when the service reports Running.
 */
using ServiceStatus = LorbeRel.Core.Contracts.Models.Resiliency.ServiceStatus;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class VpnStateCheckTask : IDisposable, IAfterInit
    {
        private static readonly TimeSpan _stateCheckInterval = TimeSpan.FromSeconds(10);
        private readonly IServiceHealthChecker _serviceController;
        private readonly IVpnConnection _vpnConnector;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly IPeriodicTask _periodicTask;

        public VpnStateCheckTask(
            IServiceHealthChecker serviceController,
            IVpnConnection vpnConnector,
            IVpnConnectionService vpnConnectionService,
            IPeriodicTaskFactory periodicTaskFactory)
        {
            _serviceController = serviceController;
            _vpnConnector = vpnConnector;
            _vpnConnectionService = vpnConnectionService;
            _periodicTask = periodicTaskFactory.Create(_stateCheckInterval);
        }

        /// <summary>
        /// The task starts after initialization rather than in the constructor, unlike the two
        /// server update services.
        /// </summary>
        public Task OnAfterInit()
        {
            _periodicTask.Start(CheckVpnStateTask, false);
            return Task.CompletedTask;
        }

        private async Task CheckVpnStateTask()
        {
            var stateSynced = await SyncVpnConnectionState();

            // A failed sync is retried only when the service is running; a stopped service is not
            // queried again until the next tick.
            if (!stateSynced)
            {
                {
                    if (await _serviceController.GetServiceStatus() == ServiceStatus.Running)
                    {
                        await SyncVpnConnectionState();
                    }
                }
            }
        }

        private async Task<bool> SyncVpnConnectionState()
        {
            try
            {
                var appVpnStatus = _vpnConnector.Status;
                var serviceVpnStatus = await _vpnConnectionService.Status(true);
                // Only opposite Connected and Disconnected states trigger a sync; for example,
                // service Connected with app Connecting is left alone.
                if (serviceVpnStatus.State == VpnState.Connected && appVpnStatus.State == VpnState.Disconnected ||
                    serviceVpnStatus.State == VpnState.Disconnected && appVpnStatus.State == VpnState.Connected)
                {
                    await _vpnConnector.SynchronizeConnectionStatus();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _periodicTask.Dispose();
        }
    }
}
