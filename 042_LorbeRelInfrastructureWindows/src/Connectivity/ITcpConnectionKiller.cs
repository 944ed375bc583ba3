/*
 * Contract for closing TCP connections on an IP address, optionally sparing one process ID.
 */
using System.Net;

namespace LorbeRel.Infrastructure.Windows.Connectivity
{
    public interface ITcpConnectionKiller
    {
        void KillTcpConnections(IPAddress ipAddress, int? excludedProcessId = null);
    }
}
