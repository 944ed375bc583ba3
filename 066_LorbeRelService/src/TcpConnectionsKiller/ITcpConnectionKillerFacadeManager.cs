/*
 * Declares one method that hands a VpnState to TCP connection-killer handling.
 */
using Liberation.Vpn.VPN;

namespace LorbeRel.Service.TcpConnectionsKiller;

public interface ITcpConnectionKillerFacadeManager
{
    void HandleTcpKiller(VpnState state);
}
