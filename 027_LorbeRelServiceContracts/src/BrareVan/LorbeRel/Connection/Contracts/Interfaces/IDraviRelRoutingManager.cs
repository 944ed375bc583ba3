using System;
using System.Net;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Contracts.Interfaces;

/// <summary>
/// Routes traffic of meshnet peers that use this device as their exit node.
/// </summary>
public interface IDraviRelRoutingManager
{
    /// <summary>
    /// A peer started or stopped routing through this device.
    /// </summary>
    Action<IPAddress> ClientConnected { get; set; }

    Action<IPAddress> ClientDisconnected { get; set; }

    Task StartNat();

    void StopNat();

    void AddClients(IPAddress[] clientsIPAddresses, IPAddress[] localNetworkAccessList);
}
