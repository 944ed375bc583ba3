using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;

/// <summary>
/// The service's VPN connection manager as the second pipe protocol exposes it.
/// </summary>
public interface IVpnConnectionManagerGrpcV2
{
    Task<ConnectionStatusResponse> GetCurrentConnection();
}
