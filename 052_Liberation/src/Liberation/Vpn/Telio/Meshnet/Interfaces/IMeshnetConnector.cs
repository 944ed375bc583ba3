using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.VPN;

namespace Liberation.Vpn.Telio.Meshnet.Interfaces
{
    /// <summary>
    /// Meshnet over the shared telio instance. Failures are thrown as MeshnetException.
    /// </summary>
    public interface IMeshnetConnector
    {
        /// <summary>
        /// A peer's state changed: the state and the peer's hostname.
        /// </summary>
        event Action<VpnState, string> PeerStateChanged;

        /// <summary>
        /// A new Base64 private key and its public key.
        /// </summary>
        Task<(string PrivateKey, string PublicKey)> GenerateKeys();

        /// <summary>
        /// Starts telio with the device's private key (or reuses the running instance).
        /// </summary>
        Task EnableMeshnet(string privateKey);

        /// <summary>
        /// Turns meshnet off; telio itself is stopped only when no exit node runs over it.
        /// </summary>
        Task DisableMeshnet(bool keepTelioRunning);

        /// <summary>
        /// Gives the adapter the device's meshnet address, writes the peers' names to the hosts
        /// file and hands the meshnet map (JSON) to telio.
        /// </summary>
        Task MeshnetSetup(string meshnetConfiguration, string deviceIp, Dictionary<string, string> dnsHosts);

        Task<MeshnetState> GetMeshnetState();
    }
}
