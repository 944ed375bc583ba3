/*
 * Turns a UI connection request into UiConnectParameters, which hold a server query, a connection
 * type and analytics data. The one-argument Build handles recents connections: it picks analytics
 * data from where the request came from and limits the query to the VPN protocol read from the
 * config facade. The target-based Build switches on the target's runtime type and narrows a fresh
 * VpnServerQueryBuilder by city, country, server or server group. It passes dedicated IP and
 * speciality targets to FillParametersForSpecialtyGroup, which picks the most specific group
 * connection type. Both overloads build Query last, after every narrowing call.
 */
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class VpnUiConnectionParametersBuilder : IUiConnectionParametersBuilder<IVpnTarget>
{
    /// <summary>
    /// Read only by the recents overload, to fetch the VPN protocol.
    /// </summary>
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;

    public VpnUiConnectionParametersBuilder(IConnectionConfigFacade connectionFlowConfigStore)
    {
        _connectionFlowConfigStore = connectionFlowConfigStore;
    }

    /// <summary>
    /// ConnectionType is always Recents here. Only the dashboard and side panel sources also get a
    /// CustomAnalyticName.
    /// </summary>
    public async Task<UiConnectParameters> Build(ConnectionSource source)
    {
        var parametersBuilder = new VpnServerQueryBuilder();

        var parameters = new UiConnectParameters
        {
            ConnectionType = ConnectionType.Recents
        };

        switch (source)
        {
            case ConnectionSource.DashboardHomeScreen:
                parameters.AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = ConnectOrigin.Dashboard,
                    AnalyticsSource = "dashboard_screen",
                    CustomAnalyticName = "dashboard_screen",
                };
                break;
            case ConnectionSource.SidePanelRecents:
                parameters.AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = ConnectOrigin.Recents,
                    AnalyticsSource = "sidepanel",
                    CustomAnalyticName = "sidepanel",
                };
                break;
            // Any other source is recorded with a Recents origin and no analytics source name.
            default:
                parameters.AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = ConnectOrigin.Recents,
                    AnalyticsSource = null,
                };
                break;
        }

        // The protocol must be applied before parametersBuilder.Build, or the query would not be
        // limited to it.
        var vpnProtocol = await _connectionFlowConfigStore.GetVpnProtocol();
        parametersBuilder.OfVpnProtocol(vpnProtocol);

        parameters.Query = parametersBuilder.Build();

        return parameters;
    }

    /// <summary>
    /// isSearch chooses only the analytics origin, Search or List. The source is turned into the
    /// analytics source string.
    /// </summary>
    public async Task<UiConnectParameters> Build(IVpnTarget target, ConnectionSource source, bool isSearch)
    {
        var parametersBuilder = new VpnServerQueryBuilder();
        var parameters = new UiConnectParameters();
        var vpnConnectionSource = isSearch ? ConnectOrigin.Search : ConnectOrigin.List;

        switch (target)
        {
            case City cityTarget:
                // A city target narrows by both its city id and its country id.
                parametersBuilder.InCity(cityTarget.CityId).InCountry(cityTarget.CountryId);
                parameters.ConnectionType = ConnectionType.City;
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                break;
            case Country countryTarget:
                parametersBuilder.InCountry(countryTarget.CountryId);
                parameters.ConnectionType = ConnectionType.Country;
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                break;
            case Server serverTarget:
                // Narrows to one server id and to the server group derived from that server's VPN
                // protocols. The description is also kept as the direct server to connect to.
                parametersBuilder.InSpecificServer(serverTarget.Description.ServerConnectRelatedInfo.Id)
                    .OfServerGroup(serverTarget.Description.MetaData.VpnProtocols.VpnProtocolToServerGroup());
                parameters.DirectServerToConnect = serverTarget.Description;
                parameters.ConnectionType = ConnectionType.Server;
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                break;
            case DedicatedIpServer dedicatedServer:
                // The dedicated IP group is set here and set again inside
                // FillParametersForSpecialtyGroup. Country, city and server are all passed, so the
                // connection type ends at the most specific one present.
                parametersBuilder.OfServerGroup(ServerGroup.DedicatedIP);
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, ServerGroup.DedicatedIP,
                    dedicatedServer.Country,
                    dedicatedServer.City,
                    dedicatedServer.Server.Description);
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                break;
            case SpecialityFastestCountry specialFastestTarget:
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                // With no location passed, the connection type stays GroupFastest.
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, specialFastestTarget.Group);
                break;
            case SpecialityCountry specialCountryTarget:
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, specialCountryTarget.Group, specialCountryTarget.Country);
                break;
            case SpecialityCity specialCityTarget:
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                // Country is passed as null, so the query gets only the city id with no country
                // id, and the type becomes GroupCity.
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, specialCityTarget.Group, null, specialCityTarget.City);
                break;
            case SpecialityServer specialServerTarget:
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, specialServerTarget.Group, null, null, specialServerTarget.Server.Description);
                break;
            case SpecialtyGroupSpecification specification:
                // A specialty group popup's choice: the group, narrowed to its country, city or server.
                parameters.AnalyticsData = GetAnalyticsData(vpnConnectionSource, source);
                // When no server is chosen, Server?.Description passes null, so the type stops at
                // city, country or fastest.
                FillParametersForSpecialtyGroup(parameters, parametersBuilder, specification.Group.Type, specification.Country, specification.City, specification.Server?.Description);
                break;
            default:
                // Any IVpnTarget type not matched above throws ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(nameof(target));
        }

        parameters.Query = parametersBuilder.Build();
        return parameters;
    }

    /// <summary>
    /// Unlike the recents path, this sets no CustomAnalyticName.
    /// </summary>
    private ConnectAnalyticsData GetAnalyticsData(ConnectOrigin origin, ConnectionSource source)
    {
        return new ConnectAnalyticsData()
        {
            Origin = origin,
            AnalyticsSource = source.ConnectionSourceToString()
        };
    }

    /// <summary>
    /// Sets the group first, then starts at GroupFastest and lets each non-null level add its
    /// filter and overwrite the type. Server beats city, and city beats country. For example, given
    /// a country and a city, the query carries both ids and the type is GroupCity. Given only a
    /// server, the query holds just that server id and the type is GroupServer.
    /// </summary>
    private void FillParametersForSpecialtyGroup(UiConnectParameters parameters,
        VpnServerQueryBuilder vpnServerQueryBuilder,
        ServerGroup specialtyGroup,
        Country? country = null,
        City? city = null,
        ServerDescription? server = null)
    {
        vpnServerQueryBuilder.OfServerGroup(specialtyGroup);
        parameters.ConnectionType = ConnectionType.GroupFastest;
        if (country is not null)
        {
            vpnServerQueryBuilder.InCountry(country.CountryId);
            parameters.ConnectionType = ConnectionType.GroupCountry;
        }

        if (city is not null)
        {
            vpnServerQueryBuilder.InCity(city.CityId);
            parameters.ConnectionType = ConnectionType.GroupCity;
        }

        if (server is not null)
        {
            vpnServerQueryBuilder.InSpecificServer(server.ServerConnectRelatedInfo.Id);
            // The server description is kept as well, so the connection can target that server
            // directly.
            parameters.DirectServerToConnect = server;
            parameters.ConnectionType = ConnectionType.GroupServer;
        }
    }
}
