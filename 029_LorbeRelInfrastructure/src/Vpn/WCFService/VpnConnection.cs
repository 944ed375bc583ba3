/*
 * An immutable snapshot of a VPN server connection. It can be built from the service proxy type,
 * which converts the password, protocol, technology and server categories along the way. It can
 * also be built from explicit values, or left empty. VpnService uses it in both directions, so the
 * protocol mappings here and there must agree. Two instances compare equal whenever they point at
 * the same server.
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

namespace LorbeRel.Infrastructure.Vpn.WCFService
{
    public class VpnConnection : IEquatable<VpnConnection>
    {
        /// <summary>
        /// Leaves every value at its default except the collections, whose initializers make them
        /// empty. ConnectionId is Guid.Empty and VpnCredentials stays null.
        /// </summary>
        public VpnConnection()
        {
        }

        /// <summary>
        /// The password is turned into a SecureString. The proxy protocol goes through MapProtocol,
        /// and the category strings go through MapCategories.
        /// </summary>
        public VpnConnection(VpnConnectionProxy connection) :
            this(connection.ServerName, connection.DomainName, connection.ServerId, connection.ServerCountry,
                connection.ServerCountryId, connection.ServerCountryCode, connection.ServerCityName,
                connection.ServerCityId, connection.ServerDomain, connection.ServerIp, connection.ServerLoad,
                connection.ServerVersion, connection.UserName, connection.Password.ToSecureString(),
                MapProtocol(connection.VpnProtocol), connection.VpnProtocol.MapTechnology(),
                connection.ServerLatitude, connection.ServerLongitude, connection.DnsHosts,
                MapCategories(connection.ServerCategories), connection.ServerVpnProtocols, connection.CreatedAt,
                connection.HubScore, connection.ConnectionId, connection.VpnCredentials)
        {
            Guard.NotNull(connection, nameof(connection));
        }

        public VpnConnection(string serverName, string domainName, int serverId, string serverCountry,
            int serverCountryId, string serverCountryCode, string serverCityName, int serverCityId, string serverDomain,
            string serverIp, int serverLoad, string serverVersion, string userName, SecureString password,
            VpnProtocol protocol, VpnTechnology technology, double serverLatitude, double serverLongitude,
            IList<string> dnsHosts, ServerGroup[] serverCategories, IList<string> serverVpnProtocols,
            DateTime createdAt, double hubScore, Guid connectionId, VpnCredentials[] vpnCredentials)
        {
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
            // The list is copied into a new array, so a null argument makes ToArray throw
            // ArgumentNullException.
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
        public IList<string> DnsHosts { get; } = new List<string>();
        public ServerGroup[] ServerCategories { get; } = Array.Empty<ServerGroup>();
        public string[] ServerVpnProtocols { get; } = Array.Empty<string>();
        public double HubScore { get; }
        public DateTime CreatedAt { get; }
        /// <summary>
        /// This is the only settable property, so the technology can be changed after construction
        /// while everything else stays fixed.
        /// </summary>
        public VpnTechnology VpnTechnology { get; set; }
        public VpnCredentials[] VpnCredentials { get; }

        /// <summary>
        /// Each category string is matched to the ServerGroup member whose TranslatedDescription
        /// attribute carries that text.
        /// </summary>
        private static ServerGroup[] MapCategories(IList<string> connectionServerCategories)
        {
            return connectionServerCategories.Select(connectionServerCategory =>
                connectionServerCategory.GetEnumValueByDescription<ServerGroup, TranslatedDescription>()).SafeToArray();
        }

        /// <summary>
        /// Only ServerId is compared. A connection to server 5 over Ikev2 equals one to server 5
        /// over OpenVpnTcp with a different ConnectionId.
        /// </summary>
        public bool Equals(VpnConnection? other)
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
        /// The proxy names do not line up one-to-one. Proxy Udp becomes OpenVpnUdp, while proxy
        /// OpenVpnUdp becomes CalrorioUdp. Any other value throws NotSupportedException.
        /// </summary>
        private static VpnProtocol MapProtocol(VpnProtocolProxy protocol)
        {
            return protocol switch
            {
                VpnProtocolProxy.Udp => VpnProtocol.OpenVpnUdp,
                VpnProtocolProxy.Tcp => VpnProtocol.OpenVpnTcp,
                VpnProtocolProxy.Ikev2 => VpnProtocol.Ikev2,
                VpnProtocolProxy.Valsalia => VpnProtocol.Valsalia,
                VpnProtocolProxy.OpenVpnUdp => VpnProtocol.CalrorioUdp,
                _ => throw new NotSupportedException()
            };
        }
    }
}
