/*
 * Turns a picked VPN target into connection parameters for the UI: a server query plus a
 * connection type that says how narrow the pick was. A query builder collects filters for each
 * target type and is built once at the end, after all filters are added. Targets that name one
 * server also carry that server directly, and the dedicated IP group fetches the user's server
 * from the provider.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList
{
    public class VpnServerConnectionTarget : IVpnTarget
    {
        public string Name { get; set; }
    }

    public class VpnUiConnectionParametersBuilder : IUiConnectionParametersBuilder<IVpnTarget>
    {
        private readonly IUserDedicatedIpProvider _dedicatedIpProvider;

        public VpnUiConnectionParametersBuilder(IUserDedicatedIpProvider dedicatedIpProvider)
        {
            _dedicatedIpProvider = dedicatedIpProvider;
        }

        public async Task<UiConnectParameters> Build(IVpnTarget target)
        {
            // A new builder and parameter set are made on each call, so no filters carry over
            // between builds.
            var serverQueryBuilder = new VpnServerQueryBuilder();
            var parameters = new UiConnectParameters();
            switch (target)
            {
                case City city:
                    // A city filters on both its own id and its country's id.
                    serverQueryBuilder
                       .InCity(city.CityId)
                       .InCountry(city.CountryId);
                    parameters.ConnectionType = ConnectionType.City;
                    break;
                case Country country:
                    serverQueryBuilder.InCountry(country.CountryId);
                    parameters.ConnectionType = ConnectionType.Country;
                    break;
                case Server server:
                    // The server's id narrows the query to that one server, and its description is
                    // also set as the server to connect to.
                    serverQueryBuilder.InSpecificServer(server.Description.ServerConnectRelatedInfo.Id);
                    parameters.DirectServerToConnect = server.Description;
                    parameters.ConnectionType = ConnectionType.Server;
                    break;
                case SpecialtyGroup specialtyGroup:
                    serverQueryBuilder.OfServerGroup(specialtyGroup.Type);
                    parameters.ConnectionType = ConnectionType.SpecialtyServerGroup;
                    // Only the dedicated IP group fetches a server, and this is the one awaited
                    // step; other groups leave DirectServerToConnect unset.
                    if (specialtyGroup.Type == ServerGroup.DedicatedIP)
                    {
                        parameters.DirectServerToConnect = await _dedicatedIpProvider.GetConnectableDedicatedIpServer();
                    }
                    break;
                case SpecialtyGroupSpecification specialtyGroupSpecification:
                    serverQueryBuilder.OfServerGroup(specialtyGroupSpecification.Group.Type);
                    FillParamtersBySpecialtyGroupSpecification(specialtyGroupSpecification, parameters, serverQueryBuilder);
                    break;
                default:
                    // Any other target type throws instead of building an unfiltered query.
                    throw new ArgumentOutOfRangeException(nameof(target));
            }
            parameters.Query = serverQueryBuilder.Build();
            return parameters;
        }

        private void FillParamtersBySpecialtyGroupSpecification(SpecialtyGroupSpecification specialtyGroupSpecification, UiConnectParameters parameters, VpnServerQueryBuilder vpnServerQueryBuilder)
        {
            vpnServerQueryBuilder.OfServerGroup(specialtyGroupSpecification.Group.Type);
            // The type starts at the broadest group level, and each non-null part below overrides
            // it, so the narrowest part set wins: Server over City over Country.
            parameters.ConnectionType = ConnectionType.SpecialtyServerGroup;
            if (specialtyGroupSpecification.Country != null)
            {
                vpnServerQueryBuilder.InCountry(specialtyGroupSpecification.Country.CountryId);
                parameters.ConnectionType = ConnectionType.SpecialtyServerGroupCountry;
            }

            // Country and City are checked independently. With both set, the query filters on both
            // and the type ends as SpecialtyServerGroupCity.
            if (specialtyGroupSpecification.City != null)
            {
                vpnServerQueryBuilder.InCity(specialtyGroupSpecification.City.CityId);
                parameters.ConnectionType = ConnectionType.SpecialtyServerGroupCity;
            }

            if (specialtyGroupSpecification.Server != null)
            {
                vpnServerQueryBuilder.InSpecificServer(specialtyGroupSpecification.Server.Description.ServerConnectRelatedInfo.Id);
                parameters.DirectServerToConnect = specialtyGroupSpecification.Server.Description;
                parameters.ConnectionType = ConnectionType.SpecialtyServerGroupServer;
            }
        }
    }
}
