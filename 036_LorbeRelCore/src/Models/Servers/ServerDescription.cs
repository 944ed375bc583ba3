/*
 * Pairs a server's connection details with its metadata. ToString gives a short label for logs,
 * and the label is marked sensitive for servers in a dedicated group.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System.Collections.Generic;
using LorbeRel.Core.Models.UiStates;
using ServerSet = System.Collections.Generic.IReadOnlyCollection<LorbeRel.Core.Models.Servers.ServerDescription>;

namespace LorbeRel.Core.Models.Servers
{
    public class ServerDescription(ServerConnectRelatedInfo serverConnectRelatedInfo, MetaData metaData)
    {
        /// <summary>
        /// Builds an empty description from default connection info and metadata.
        /// </summary>
        public ServerDescription() : this(new ServerConnectRelatedInfo(), new MetaData()) { }

        public ServerConnectRelatedInfo ServerConnectRelatedInfo { get; } = serverConnectRelatedInfo;

        public MetaData MetaData { get; } = metaData;

        /// <summary>
        /// Exit nodes are labelled by IP and other servers by name, followed by the public key in
        /// parentheses, as in "name (key)".
        /// </summary>
        private string ServerConnectionInfo => $"{(ServerConnectRelatedInfo.IsExitNode
            ? ServerConnectRelatedInfo.Ip
            : ServerConnectRelatedInfo.Name)}" +
            $" ({ServerConnectRelatedInfo.PublicKey})";

        public override string ToString()
        {
            // When the categories include a dedicated group, LogSanitization.SanitizeIf receives
            // true and handles the label as sensitive.
            var sensitive = MetaData.Categories.ContainsDedicatedGroup();
            return LogSanitization.SanitizeIf(ServerConnectionInfo, sensitive);
        }
    }
}
