using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using Liberation.Vpn.Meshnet.Enums;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// The service's meshnet on the tunnel library: keys, on/off, the meshnet map, and the state
/// combined with the VPN's. Failures come back as Failure and are raised through ErrorOccurred.
/// </summary>
public interface IMeshnetConnectionManager
{
    event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;

    event EventHandler<MeshnetPeerStatusArgs> PeerStatusChanged;

    Task<MeshnetKeyPair> GenerateKeys();

    Task<MeshnetReturnStatus> Enable(string privateKey);

    /// <summary>
    /// With an exit node connected over the same library, the library keeps running.
    /// </summary>
    Task<MeshnetReturnStatus> Disable(bool isExitNodeConnectionActive);

    Task<MeshnetReturnStatus> Setup(string meshnetMap, string deviceIp, Dictionary<string, string> dnsHosts);

    Task<MeshnetState> GetMeshnetState();
}
