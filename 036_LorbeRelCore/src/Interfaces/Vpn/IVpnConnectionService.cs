/*
 * Declares a VPN service that connects with prepared settings tagged by a caller-supplied Guid and
 * disconnects. It reports status either directly or through Status, which takes an optional
 * periodic-check flag. It also accepts extra VpnState notices and reacts to service status
 * changes.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IVpnConnectionService
    {
        Task Connect(VpnConnectionSettings vpnConnectionSettings, Guid connectionId, CancellationToken ct = default);

        Task Disconnect();

        Task<VpnConnectionStatus> Status(bool periodicCheck = false);
        Task<VpnConnectionStatus> GetConnectionStatus();
        void NotifyAdditionalState(VpnState vpnState);

        /// <summary>
        /// Called in order with the other service status handlers.
        /// </summary>
        Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct);
    }
}
