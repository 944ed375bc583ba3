using System.Threading.Tasks;

namespace LorbeRel.Core.Models.VpnProxy
{
    /// <summary>
    /// The transport the service speaks with this client: gRPC when set, else WCF, whose hosts the
    /// service stops and starts to match.
    /// </summary>
    public interface IClientCommunicationProtocol
    {
        Task SetClientProtocol(bool usesGrpc);
        Task<bool> UsesGrpc();
        Task<bool> Ping();
    }
}
