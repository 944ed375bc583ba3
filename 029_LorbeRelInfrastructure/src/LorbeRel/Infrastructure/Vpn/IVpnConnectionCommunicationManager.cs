using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Infrastructure.Vpn
{
    /// <summary>
    /// Connects, disconnects and reads the current connection over the service's gRPC channel.
    /// </summary>
    public interface IVpnConnectionCommunicationManager
    {
        Task Connect(VpnConnectionProxy serverConnection, CancellationToken ct = default);

        Task Disconnect();

        Task<VpnConnectionStatusProxy> GetCurrentConnection();
    }
}
