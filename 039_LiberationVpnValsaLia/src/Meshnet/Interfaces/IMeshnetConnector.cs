/*
 * Declares the mesh operations that the manager calls on a connector: key generation, enable and
 * disable, setup, peer removal and filtering, state lookup and host info, plus an endpoint-changed
 * event that the manager relays.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Enums;

namespace Liberation.Vpn.ValsaLia.Meshnet.Interfaces;

public interface IMeshnetConnector
{
    Task<List<string>> GenerateKeys();

    Task EnableMeshnet();

    Task DisableMeshnet();
    
    Task MeshnetSetup(string privateKey, string meshnetConfiguration);

    Task MeshnetRemovePeer(string publicKey);

    Task MeshnetPeerFilter(string publicKey, bool block);

    MeshnetState GetMeshnetState();

    event IMeshnetManager.EndpointChangedAsyncDelegate EndpointChanged;

    Task<string> HostInfo();
}
