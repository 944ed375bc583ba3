#pragma warning disable
using System.CodeDom.Compiler;

namespace LorbeRel.Infrastructure.Meshnet
{
    /// <summary>
    /// A mapper to map a <see cref="LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap"/> to a <see cref="LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapLog"/>.
    /// </summary>
    internal static class MeshnetMapLogMapper
    {
        /// <summary>
        /// Maps a <see cref="LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap"/> to a <see cref="LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapLog"/>.
        /// </summary>
        /// <param name="meshnetMap">The <see cref="LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap"/> to map from.</param>
        /// <returns>A new instance of <see cref="LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapLog"/>.</returns>
        [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        public static global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapLog MapTo(global::LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMap meshnetMap)
            => new global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapLog()
            {
                Os = meshnetMap.Os,
                Addresses = meshnetMap.Addresses,
                PublicKey = meshnetMap.PublicKey,
                Identifier = meshnetMap.Identifier,
                Hostname = meshnetMap.Hostname,
                Peers = MapToMeshnetMapPeerLoggedArray(meshnetMap.Peers),
                DerpServers = MapToMeshnetDerpServerLoggedArray(meshnetMap.DerpServers),
            };

        [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("", "SMA0040")]
        private static global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapPeerLogged MapToMeshnetMapPeerLogged(global::LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMapPeer source)
            => new global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapPeerLogged()
            {
                Os = source.Os,
                Addresses = source.Addresses,
                IsLocal = source.IsLocal,
                AllowIncomingConnections = source.AllowIncomingConnections,
                AllowOutgoingConnections = source.AllowOutgoingConnections,
                PeerAllowsTrafficRouting = source.PeerAllowsTrafficRouting,
                AllowPeerTrafficRouting = source.AllowPeerTrafficRouting,
                TrafficRoutingSupported = source.TrafficRoutingSupported,
                AllowPeerLocalNetworkAccess = source.AllowPeerLocalNetworkAccess,
                PeerAllowsLocalNetworkAccess = source.PeerAllowsLocalNetworkAccess,
                AllowPeerSendFiles = source.AllowPeerSendFiles,
                PeerAllowsSendFiles = source.PeerAllowsSendFiles,
                AlwaysAcceptFiles = source.AlwaysAcceptFiles,
                PublicKey = source.PublicKey,
                Identifier = source.Identifier,
                Hostname = source.Hostname,
            };

        [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("", "SMA0040")]
        private static global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapPeerLogged[] MapToMeshnetMapPeerLoggedArray(global::LorbeRel.Core.Models.Meshnet.Contracts.MeshnetMapPeer[] source)
        {
            var destination = new global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetMapPeerLogged[source.Length];
            for (var i = 0; i < source.Length; i++)
            {
                destination[i] = MapToMeshnetMapPeerLogged(source[i]);
            }

            return destination;
        }

        [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("", "SMA0040")]
        private static global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetDerpServerLogged MapToMeshnetDerpServerLogged(global::LorbeRel.Core.Models.Meshnet.Contracts.MeshnetDerpServers source)
            => new global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetDerpServerLogged()
            {
                RegionCode = source.RegionCode,
                Name = source.Name,
                HostName = source.HostName,
                Ipv4 = source.Ipv4,
                RelayPort = source.RelayPort,
                StunPort = source.StunPort,
                PublicKey = source.PublicKey,
                Weight = source.Weight,
            };

        [GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("", "SMA0040")]
        private static global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetDerpServerLogged[] MapToMeshnetDerpServerLoggedArray(global::LorbeRel.Core.Models.Meshnet.Contracts.MeshnetDerpServers[] source)
        {
            var destination = new global::LorbeRel.Core.Models.Meshnet.Contracts.Logged.MeshnetDerpServerLogged[source.Length];
            for (var i = 0; i < source.Length; i++)
            {
                destination[i] = MapToMeshnetDerpServerLogged(source[i]);
            }

            return destination;
        }
    }
}
