/*
 * Mutable description of a VPN connection and its server: identity, location, load, protocols, DNS
 * hosts, credentials, connection id and meshnet OS type. String and array members start out as
 * empty strings or empty arrays, not null. The typed Equals compares ServerId alone, so two
 * instances for the same server compare equal even with different credentials or connection ids.
 */
using System;
using System.Xml.Serialization;

using Newtonsoft.Json;

using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.Vpn;
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.VpnProxy
{
    public class VpnConnectionProxy : IEquatable<VpnConnectionProxy>
    {
        public int ServerId { get; set; }

        public string ServerName { get; set; } = "";

        /// <summary>
        /// IsRequired marks UserName as required for serializers that read DataMember attributes.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string UserName { get; set; } = "";

        public string Password { get; set; } = "";

        public string[] ServerCategories { get; set; } = Array.Empty<string>();

        public string ServerCountry { get; set; } = "";

        public string ServerCountryCode { get; set; } = "";
        
        public int ServerCountryId { get; set; }

        public string ServerCityName { get; set; } = "";

        public int ServerCityId { get; set; }

        public string[] DnsHosts { get; set; } = Array.Empty<string>();

        public VpnProtocolProxy VpnProtocol { get; set; }

        public string ServerIp { get; set; } = "";

        public string DomainName { get; set; } = "";
        
        public string ServerDomain { get; set; } = "";

        public int ServerLoad { get; set; }

        public string ServerVersion { get; set; } = "";

        public string[] ServerVpnProtocols { get; set; } = Array.Empty<string>();

        public double ServerLatitude { get; set; }

        public double ServerLongitude { get; set; }

        public DateTime CreatedAt { get; set; }

        public double HubScore { get; set; }

        public bool ExitNode { get; set; }

        public VpnCredentials[] VpnCredentials { get; set; } = Array.Empty<VpnCredentials>();
        public Guid ConnectionId { get; set; }

        [DataMember]
        public MeshnetOsType MeshnetOsType { get; set; }

        /// <summary>
        /// Returns false for null and true for the same reference before comparing ServerId; for
        /// example, two proxies with ServerId 42 but different names are equal.
        /// </summary>
        public bool Equals(VpnConnectionProxy other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return ServerId == other.ServerId;
        }
    }

}
