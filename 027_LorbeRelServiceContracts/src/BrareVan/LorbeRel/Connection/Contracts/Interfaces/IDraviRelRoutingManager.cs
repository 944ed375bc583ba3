using System.Net;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

/// <summary>
/// Routes traffic of meshnet peers that use this device as their exit node.
/// </summary>
public interface IDraviRelRoutingManager
{
    Task StartNat();

    void StopNat();

    void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList);
}
