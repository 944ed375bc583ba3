/*
 * Contract for listing TCP connections by source address and terminating a given set. Overloads
 * can spare connections to an excluded IP, local connections, or those owned by listed process
 * IDs.
 */
using System.Net;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Connectivity;

public interface ITcpConnectionKiller
{
    void KillTcpConnections(IpHlpApi.MIB_TCPROW2[] connections, IPAddress excludedIp, bool excludeLocalConnections);
    void KillTcpConnections(IpHlpApi.MIB_TCPROW2[] connections, uint[] excludedProcessIds);
    void KillTcpConnections(IpHlpApi.MIB_TCPROW2[] connections);
    IpHlpApi.MIB_TCPROW2[] GetConnectionsBySourceAddress(IPAddress sourceIpAddress);
}
