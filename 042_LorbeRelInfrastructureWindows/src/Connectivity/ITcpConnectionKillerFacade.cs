/*
 * Contract for an awaitable closing of TCP connections on a local address.
 */
using System.Net;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Connectivity
{
    public interface ITcpConnectionKillerFacade
    {
        Task SafeKillTcpConnectionsExcludingOvpn(IPAddress localIPAddress);
    }
}
