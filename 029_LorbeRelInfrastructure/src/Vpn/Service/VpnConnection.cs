/*
 * Holds one VPN connection target as a mostly read-only snapshot: server identity, location, load,
 * credentials, protocol and DNS hosts. It can be built empty, from explicit values, or from a
 * VpnConnectionProxy. The proxy path converts the proxy's fields into core types before passing
 * them to the full constructor. Equality depends on the server id alone, so connections to the
 * same server compare equal whatever their protocol or connection id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;
using LorbeRel.Shared;
using VpnCredentials = LorbeRel.Core.Models.Vpn.VpnCredentials;

namespace LorbeRel.Infrastructure.Vpn.Service
{
    public class VpnConnection : IEquatable<VpnConnection>
    {
        /// <summary>
        /// Leaves every scalar property at its default. The collection properties keep their empty
        /// initializers, so DnsHosts, ServerCategories and ServerVpnProtocols are not null when
        /// built this way.
        /// </summary>
        public VpnConnection()
        {
        }

        /// <summary>
        /// Converts the proxy field by field. The plain-text password becomes a SecureString, and
        /// the proxy protocol is mapped by MapProtocol and also yields the technology. Category
        /// names become ServerGroup values. A proxy protocol not listed in MapProtocol throws
        /// NotSupportedException during construction.
        /// </summary>
        public VpnConnection(VpnConnectionProxy connection)
            : this(
                connection.ServerName,
                connection.DomainName,
                connection.ServerId,
                connection.ServerCountry,
                connection.ServerCountryId,
                connection.ServerCountryCode,
                connection.ServerCityName,
                connection.ServerCityId,
                connection.ServerDomain,
                connection.ServerIp,
                connection.ServerLoad,
                connection.ServerVersion,
                connection.UserName,
                connection.Password.ToSecureString(),
                MapProtocol(connection.VpnProtocol),
                connection.VpnProtocol.MapTechnology(),
                connection.ServerLatitude,
                connection.ServerLongitude,
                connection.DnsHosts,
                MapCategories(connection.ServerCategories),
                connection.ServerVpnProtocols,
                connection.CreatedAt,
                connection.HubScore,
                connection.ConnectionId,
                connection.VpnCredentials)
        {
            Guard.NotNull(connection, nameof(connection));
        }

        public VpnConnection(
            string serverName,
            string domainName,
            int serverId,
            string serverCountry,
            int serverCountryId,
            string serverCountryCode,
            string serverCityName,
            int serverCityId,
            string serverDomain,
            string serverIp,
            int serverLoad,
            string serverVersion,
            string userName,
            SecureString password,
            VpnProtocol protocol,
            VpnTechnology technology,
            double serverLatitude,
            double serverLongitude,
            IList<string> dnsHosts,
            ServerGroup[] serverCategories,
            IList<string> serverVpnProtocols,
            DateTime createdAt,
            double hubScore,
            Guid connectionId,
            VpnCredentials[] vpnCredentials)
        {
            // Each assignment replaces the property initializer. A null argument for DnsHosts or
            // serverCategories therefore leaves that property null rather than empty.
            ServerName = serverName;
            DomainName = domainName;
            ServerId = serverId;
            ServerCountry = serverCountry;
            ServerCountryId = serverCountryId;
            ServerCountryCode = serverCountryCode;
            ServerCityName = serverCityName;
            ServerCityId = serverCityId;
            ServerDomain = serverDomain;
            ServerIp = serverIp;
            ServerLoad = serverLoad;
            ServerVersion = serverVersion;
            UserName = userName;
            Password = password;
            VpnProtocol = protocol;
            VpnTechnology = technology;
            ServerLatitude = serverLatitude;
            ServerLongitude = serverLongitude;
            DnsHosts = dnsHosts;
            ServerCategories = serverCategories;
            // Copied into a new array, so later changes to the caller's list are not seen here. A
            // null list makes ToArray throw ArgumentNullException.
            ServerVpnProtocols = serverVpnProtocols.ToArray();
            CreatedAt = createdAt;
            HubScore = hubScore;
            ConnectionId = connectionId;
            VpnCredentials = vpnCredentials;
        }

        public Guid ConnectionId { get; }
        public VpnProtocol VpnProtocol { get; }
        public string ServerName { get; }
        public string DomainName { get; }
        public int ServerId { get; }
        public string ServerCountry { get; }
        public int ServerCountryId { get; }
        public string ServerCountryCode { get; }
        public string ServerCityName { get; }
        public int ServerCityId { get; }
        public string ServerDomain { get; }
        public string ServerIp { get; }
        public int ServerLoad { get; }
        public string ServerVersion { get; }
        public string UserName { get; }
        public SecureString Password { get; }
        public double ServerLatitude { get; }
        public double ServerLongitude { get; }
        public double HubScore { get; }
        public DateTime CreatedAt { get; }
        /// <summary>
        /// These initializers only survive the parameterless constructor, because the other
        /// constructors overwrite them.
        /// </summary>
        public IList<string> DnsHosts { get; } = new List<string>();
        public ServerGroup[] ServerCategories { get; } = Array.Empty<ServerGroup>();
        public string[] ServerVpnProtocols { get; } = Array.Empty<string>();
        /// <summary>
        /// The only property with a setter, so the technology can be changed after construction
        /// while every other value stays fixed.
        /// </summary>
        public VpnTechnology VpnTechnology { get; set; }
        public VpnCredentials[] VpnCredentials { get; }

        /// <summary>
        /// Identity is ServerId alone. For example, an instance for server 42 over Udp and another
        /// for server 42 over Tcp with a different ConnectionId are equal. A null argument is never
        /// equal, and the same reference returns true at once.
        /// </summary>
        public bool Equals(VpnConnection other)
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

        /// <summary>
        /// Translates the proxy enum case by case. Any value outside the five listed cases throws
        /// NotSupportedException instead of falling back to a default protocol.
        /// </summary>
        private static VpnProtocol MapProtocol(VpnProtocolProxy protocol)
        {
            switch (protocol)
            {
                case VpnProtocolProxy.Udp:
                    return VpnProtocol.Udp; // 3
                case VpnProtocolProxy.Tcp:
                    return VpnProtocol.Tcp; // 5
                case VpnProtocolProxy.XorUdp:
                    return VpnProtocol.XorUdp; // 15
                case VpnProtocolProxy.XorTcp:
                    return VpnProtocol.XorTcp; // 17
                case VpnProtocolProxy.ValsaLiaUdp:
                    return VpnProtocol.ValsaLiaUdp; // 35
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each category string is resolved to a ServerGroup through GetEnumValueByDescription,
        /// with TranslatedDescription as the description type. Select keeps the input order, and
        /// SafeToArray materializes the result.
        /// </summary>
        private static ServerGroup[] MapCategories(IList<string> connectionServerCategories)
        {
            return connectionServerCategories.Select(connectionServerCategory =>
                connectionServerCategory.GetEnumValueByDescription<ServerGroup, TranslatedDescription>()).SafeToArray();
        }
    }
}
