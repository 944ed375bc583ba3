using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Vpn.Service;

namespace LorbeRel.Infrastructure.Servers
{
    /// <summary>
    /// A VPN server as the connection events carry it: its description, and the connection service
    /// that connects to it or disconnects from it. Built from a connection the background service
    /// reported, or from a description the app already holds.
    /// </summary>
    public class VpnServer : IServer
    {
        private readonly ServerDescription _description;
        private readonly IVpnConnectionService _connectionService;
        private readonly IAppSettingsManager? _settingsManager;
        private readonly IDnsHosts? _dnsHosts;
        private readonly string _userName;
        private readonly SecureString _password;

        public VpnServer(VpnConnection connection, IVpnConnectionService connectionService,
            IAppSettingsManager settingsManager, IDnsHosts dnsHosts, IApiServers servers)
            : this(Describe(connection), connectionService, settingsManager, dnsHosts, connection.UserName, connection.Password)
        {
        }

        public VpnServer(ServerDescription description, IVpnConnectionService connectionService)
            : this(description, connectionService, null, null, string.Empty, new SecureString())
        {
        }

        private VpnServer(ServerDescription description, IVpnConnectionService connectionService,
            IAppSettingsManager? settingsManager, IDnsHosts? dnsHosts, string userName, SecureString password)
        {
            _description = description;
            _connectionService = connectionService;
            _settingsManager = settingsManager;
            _dnsHosts = dnsHosts;
            _userName = userName ?? string.Empty;
            _password = password ?? new SecureString();
        }

        public ServerDescription Describe() => _description;

        public IServer UpdateLoad(int load)
        {
            var metaData = _description.MetaData;
            var updated = new MetaData(metaData.CountryName, metaData.CountryId, metaData.CountryCode, metaData.Categories,
                load, metaData.Coordinates, metaData.CityName, metaData.CityId, metaData.Version, metaData.VpnProtocols,
                metaData.IsVirtualServer, metaData.SubdivisionName, metaData.SubdivisionCode, metaData.CityCode,
                metaData.EntryCountryCode);
            return new VpnServer(new ServerDescription(_description.ServerConnectRelatedInfo, updated), _connectionService,
                _settingsManager, _dnsHosts, _userName, _password);
        }

        /// <summary>
        /// Connects with the protocol the connection used, else the one in the settings.
        /// </summary>
        public async Task Connect()
        {
            var dnsHosts = _dnsHosts == null ? Array.Empty<string>() : (await _dnsHosts.Addresses()).ToArray();
            var protocol = _description.ServerConnectRelatedInfo.CurrentVpnProtocol
                           ?? _settingsManager?.Get().VpnProtocol
                           ?? _description.MetaData.VpnProtocols.FirstOrDefault();
            var settings = new VpnConnectionSettings(_description, dnsHosts, protocol,
                _description.ServerConnectRelatedInfo.VpnCredentials, _userName, _password);
            await _connectionService.Connect(settings, Guid.NewGuid());
        }

        public Task Disconnect() => _connectionService.Disconnect();

        private static ServerDescription Describe(VpnConnection connection)
        {
            var connectInfo = new ServerConnectRelatedInfo(connection.ServerId, connection.ServerName, connection.ServerIp,
                string.Empty, connection.VpnCredentials, vpnProtocol: connection.VpnProtocol);
            var metaData = new MetaData(connection.ServerCountry, connection.ServerCountryId, connection.ServerCountryCode,
                connection.ServerCategories, connection.ServerLoad,
                new Coordinates(connection.ServerLatitude, connection.ServerLongitude),
                connection.ServerCityName, connection.ServerCityId, connection.ServerVersion,
                connection.ServerVpnProtocols
                    .Select(p => Enum.TryParse<VpnProtocol>(p, out var parsed) ? parsed : (VpnProtocol?)null)
                    .Where(p => p != null)
                    .Select(p => p!.Value)
                    .ToArray());
            return new ServerDescription(connectInfo, metaData);
        }
    }
}
