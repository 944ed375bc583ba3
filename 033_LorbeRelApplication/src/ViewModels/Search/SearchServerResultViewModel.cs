/*
 * Wraps one server description as a search result that connects to that exact server. Name and
 * country code are read straight from the description. Connect builds a server query from the
 * saved VPN protocol, the server's category and its id. It then passes that query, together with
 * the description itself, to the connection controller.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Servers;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.ViewModels.Search
{
    public class SearchServerResultViewModel : SearchItemViewModel
    {
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly ServerDescription _description;
        private readonly IAppSettingsManager _settings;

        public SearchServerResultViewModel(ServerDescription description,
            IVpnConnectionController vpnConnectionController,
            SidePanelGroupDescriptor group,
            IAppSettingsManager settings,
            ITranslationProvider translationProvider)
            : base(group, description.ServerConnectRelatedInfo.Name, description.MetaData.IsVirtualServer,
                TranslationKeys.ResultPhysicalServer, translationProvider)
        {
            _description = description;
            _vpnConnectionController = vpnConnectionController;
            _settings = settings;

            ParseLeftIconByCountryCode(_description.MetaData.CountryCode);
        }

        public string Name => _description.ServerConnectRelatedInfo.Name;

        public string CountryCode => _description.MetaData.CountryCode;

        public override async Task Connect()
        {
            // The origin distinguishes searches started from the dashboard from other searches.
            var analyticsData = new ConnectAnalyticsData
            {
                Origin = IsFromDashboard ? ConnectOrigin.DashboardSearch : ConnectOrigin.Search
            };

            var query = new VpnServerQueryBuilder()
                .OfVpnProtocol(_settings.Get().VpnProtocol)
                .OfServerGroup(_description?.MetaData.Category() ?? ServerGroup.Legacy)
                .InSpecificServer(_description?.ServerConnectRelatedInfo.Id)
                .Build();
            // The description is passed as the direct target along with the query.
            await _vpnConnectionController.Connect(new UiConnectParameters
            {
                Query = query,
                DirectServerToConnect = _description,
                ConnectionType = ConnectionType.NoRecommendation,
                AnalyticsData = analyticsData
            });
        }
    }
}
