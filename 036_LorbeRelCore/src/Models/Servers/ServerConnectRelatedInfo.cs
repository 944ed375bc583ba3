/*
 * Carries what is needed to connect to one server or Meshnet peer: id, name, IP, public key, VPN
 * credentials, per-protocol ports, exit-node flags, OS type, current protocol, post-quantum flag
 * and server number. The full constructor turns null strings and a null port dictionary into empty
 * values. The parameterless one builds an all-default instance.
 */
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System.Collections.Generic;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Models.Servers
{
    public class ServerConnectRelatedInfo
    {
        /// <summary>
        /// The parameterless constructor does not assign this, so the initializer's empty
        /// dictionary is what it keeps. The full constructor replaces it. Values are nullable, so a
        /// protocol may be present without a port.
        /// </summary>
        public Dictionary<VpnProtocol, int?> ProtocolPortDictionary { get; set; } = new();

        public ServerConnectRelatedInfo(
            int id,
            string name,
            string ip,
            string publicKey,
            VpnCredentials[] vpnCredentials,
            Dictionary<VpnProtocol, int?>? protocolPortDictionary = null,
            bool isExitNode = false,
            bool forceLocalAccessThroughExitNode = false,
            MeshnetOsType meshnetOsType = MeshnetOsType.Unknown,
            VpnProtocol? vpnProtocol = null,
            bool isUsingPostQuantumEncryption = false,
            int? number = null)
        {
            Id = id;
            // Null name, IP and key become empty strings here. The settable properties can still
            // be set to null later.
            Name = name ?? string.Empty;
            Ip = ip ?? string.Empty;
            PublicKey = publicKey ?? string.Empty;
            VpnCredentials = vpnCredentials.SafeToArray();
            IsExitNode = isExitNode;
            ForceLocalAccessThroughExitNode = forceLocalAccessThroughExitNode;
            MeshnetOsType = meshnetOsType;
            CurrentVpnProtocol = vpnProtocol;
            IsUsingPostQuantumEncryption = isUsingPostQuantumEncryption;

            ProtocolPortDictionary =
                protocolPortDictionary ?? new Dictionary<VpnProtocol, int?>();

            Number = number;
        }

        /// <summary>
        /// IsUsingPostQuantumEncryption is left at its default false.
        /// </summary>
        public ServerConnectRelatedInfo()
        {
            Id = 0;
            Name = string.Empty;
            Ip = string.Empty;
            PublicKey = string.Empty;
            VpnCredentials = [];
            IsExitNode = false;
            ForceLocalAccessThroughExitNode = false;
            MeshnetOsType = MeshnetOsType.Unknown;
            CurrentVpnProtocol = null;
            Number = null;
        }

        /// <summary>
        /// Id, Ip, IsExitNode, ForceLocalAccessThroughExitNode and MeshnetOsType are get-only and
        /// fixed at construction. The other properties can be changed afterwards.
        /// </summary>
        public int Id { get; }

        public string Name { get; set; }

        public string Ip { get; }

        public string PublicKey { get; set; }

        public VpnCredentials[] VpnCredentials { get; set; }

        public bool IsExitNode { get; }

        public bool ForceLocalAccessThroughExitNode { get; }

        public MeshnetOsType MeshnetOsType { get; }

        public VpnProtocol? CurrentVpnProtocol { get; set; }

        public bool IsUsingPostQuantumEncryption { get; set; }

        public int? Number { get; set; }
    }
}
