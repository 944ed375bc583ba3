using System.Linq;
using System.Net;
using System.Net.Sockets;
using Liberation.OS.Devices;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Windows.Connectivity;

namespace LorbeRel.Service.TcpConnectionsKiller;

/// <summary>
/// Once the VPN is connected, drops the TCP connections still bound to the main adapter's address
/// (the tunnel's own process is spared), so they reconnect through the tunnel.
/// </summary>
public class TcpConnectionKillerFacadeManager(
    ITcpConnectionKillerFacade tcpConnectionKillerFacade,
    IMainAdapterInformationProvider mainAdapterInformationProvider) : Contracts.Interfaces.TcpConnectionsKiller.ITcpConnectionKillerFacadeManager
{
    public void HandleTcpKiller(VpnState state, IPAddress serverIp)
    {
        if (state != VpnState.Connected)
        {
            return;
        }

        var mainAdapter = mainAdapterInformationProvider.GetLowestMetricNetworkInterface(
            mainAdapterInformationProvider.GetMainNetworkInterface().FilteredInterfaces);
        var localAddress = mainAdapter?.GetIPProperties().UnicastAddresses
            .FirstOrDefault(address => address.Address.AddressFamily == AddressFamily.InterNetwork)?.Address;
        if (localAddress != null)
        {
            _ = tcpConnectionKillerFacade.SafeKillTcpConnectionsExcludingOvpn(localAddress);
        }
    }
}
