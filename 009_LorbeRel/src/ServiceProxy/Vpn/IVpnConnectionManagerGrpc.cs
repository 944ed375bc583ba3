/*
 * Connects using a given connection, disconnects, and returns the current connection status, which
 * may be null.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.ServiceProxy.Vpn
{
    public interface IVpnConnectionManagerGrpc
    {
        Task Connect(VpnConnectionProxy connection);

        Task Disconnect();

        Task<VpnConnectionStatusProxy?> GetCurrentConnection();
    }
}
