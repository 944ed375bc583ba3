/*
 * Declares a VPN connection that exposes its status, checks whether it is active overall, in a
 * country group or in a city, and offers asynchronous status sync, disconnect and connect.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Interfaces.Vpn
{
    public interface IVpnConnection
    {
        VpnConnectionStatus Status { get; }
        bool IsActive();
        bool IsActiveInCountry(ICountryServerGroup group);
        bool IsActiveInCity(string city);
        bool IsNotActiveInCountry(ICountryServerGroup group);
        Task SynchronizeConnectionStatus();
        Task Disconnect();
        /// <summary>
        /// Takes both a server query and a direct server description, and the token defaults to
        /// none.
        /// </summary>
        Task Connect(VpnServerQuery vpnServerQuery, ServerDescription directServerToConnect, CancellationToken ct = default);
    }
}
