using System;
using System.Linq;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Infrastructure.Servers.Api
{
    /// <summary>
    /// Query strings ("?name=value&amp;...") for the servers endpoints, appended to the resource
    /// path by ServersClient.
    /// </summary>
    public class ServersQueryBuilder
    {
        public string BuildServersQuery(int limit)
        {
            return Format(new ServerQueryBuilder().WithLimit(limit).Build());
        }

        /// <summary>
        /// Only the id and load fields are asked for.
        /// </summary>
        public string BuildLoadsQuery(int limit)
        {
            var query = new ServerQueryBuilder().WithLimit(limit).Build();
            return Format(query) + "&fields[servers.id]&fields[servers.load]";
        }

        /// <summary>
        /// A country or city id of 0 and the Any group mean no filter.
        /// </summary>
        public string BuildRecommendationsQuery(int limit, Coordinates coordinates, VpnProtocol protocol, ServerGroup serverGroup,
            int countryId, int cityId)
        {
            return Format(new ServerQueryBuilder()
                .WithLimit(limit)
                .WithCoordinates(coordinates)
                .WithVpnProtocol(protocol)
                .WithServerGroup(serverGroup == ServerGroup.Any ? null : serverGroup)
                .InCountry(countryId > 0 ? countryId : null)
                .InCity(cityId > 0 ? cityId : null)
                .Build());
        }

        private static string Format(ServersQuery query)
        {
            return "?" + string.Join("&", query.Parameters.Select(p => $"{p.Name}={Uri.EscapeDataString(p.Value)}"));
        }
    }
}
