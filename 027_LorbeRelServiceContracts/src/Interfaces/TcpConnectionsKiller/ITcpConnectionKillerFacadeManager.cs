/*
 * Contract that acts on TCP connections for a given VPN state and server address.
 */
using System.Net;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Service.Contracts.Interfaces.TcpConnectionsKiller
{
    public interface ITcpConnectionKillerFacadeManager
    {
        void HandleTcpKiller(VpnState state, IPAddress serverIp);
    }
}
