/*
 * Contract for meshnet control: key generation, enabling and disabling, setup from a private key
 * and configuration, removing or filtering peers by public key, state and host info queries, and
 * endpoint change notifications.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Enums;

namespace Liberation.Vpn.ValsaLia.WinTun.Meshnet.Interfaces
{
    public interface IMeshnetConnector
    {
        Task<List<string>> GenerateKeys();
        Task EnableMeshnet();
        
        Task DisableMeshnet();

        Task MeshnetSetup(string privateKey, string meshnetConfiguration);

        Task MeshnetRemovePeer(string publicKey);

        Task MeshnetPeerFilter(string publicKey, bool block);

        MeshnetState GetMeshnetState();

        event EventHandler<string[]> EndpointChanged;

        Task<string> HostInfo();
    }
}
