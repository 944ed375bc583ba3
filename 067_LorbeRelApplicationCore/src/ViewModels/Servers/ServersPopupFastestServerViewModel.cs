/*
 * Builds the "Fastest" row of the servers popup, a row that counts as no single server and whose
 * Query describes the pool a fastest connection picks from. One constructor builds that query from
 * a server group and a protocol, with optional country and city filters. The other takes the query
 * as it stands from an IServerGroup.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using System.Linq;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupFastestServerViewModel : ServersPopupRowViewModel
    {
        public ServersPopupFastestServerViewModel(
            ServerDescription[] servers,
            IServerPicker serverPicker,
            VpnProtocol protocol,
            ServerGroup serverGroup,
            int? countryId,
            int? cityId)
            : base(TranslationKeys.Fastest.GetValue(), "fastest", false)
        {
            // With an empty server array the constructor returns before any query is built, so
            // this row gets no Query from it.
            if (!servers.Any())
            {
                return;
            }

            var queryBuilder = new VpnServerQueryBuilder()
                .OfServerGroup(serverGroup)
                .OfVpnProtocol(protocol);

            // Filters are added only for ids that are present. For example, countryId 12 with a
            // null cityId gives a query limited to the group, the protocol and country 12, with no
            // city filter.
            if (countryId.HasValue)
            {
                queryBuilder.InCountry(countryId.Value);
            }

            if (cityId.HasValue)
            {
                queryBuilder.InCity(cityId.Value);
            }

            Query = queryBuilder.Build();
        }

        public ServersPopupFastestServerViewModel(IServerGroup group)
            : base(TranslationKeys.Fastest.GetValue(), "fastest", false)
        {
            Query = group.Query();
        }

        /// <summary>
        /// Reports the row as not countable, so any count over IsCountable leaves it out.
        /// </summary>
        public override bool IsCountable => false;
    }
}
