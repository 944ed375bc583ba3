/*
 * Declares the contract a VPN connection client exposes: asynchronous connect, disconnect and
 * current-status calls, plus events for state changes, errors and reconnects triggered by errors.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using VpnReconnectOnErrorOccurredEventArgs = Liberation.Vpn.VPN.VpnReconnectOnErrorOccurredEventArgs;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IGrpcVpnConnectionService
    {
        /// <summary>
        /// Takes the connection in its proxy form rather than as a server model.
        /// </summary>
        Task Connect(VpnConnectionProxy serverConnection);

        Task Disconnect();

        Task<VpnConnectionStatusProxy> GetCurrentConnection();

        event EventHandler<VpnConnectionStatusChangedEventArgs> VpnStateChangedAction;
        event EventHandler<VpnManagerErrorOccuredEventArgs> VpnErrorOccuredAction;
        event EventHandler<VpnReconnectOnErrorOccurredEventArgs> VpnReconnectOnErrorOccurredAction;
    }
}
