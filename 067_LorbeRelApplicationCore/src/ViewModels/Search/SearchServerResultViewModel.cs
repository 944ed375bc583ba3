/*
 * Search result row for a single server, built by SearchServersFilter for server-name searches.
 * Its Name and CountryCode let SearchResultsViewModel mark it with the connection state. Connect
 * requests a direct connection to this exact server.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchServerResultViewModel : SearchItemViewModel
    {
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly ServerDescription _description;
        private readonly IAppSettingsManager _settings;
        
        public SearchServerResultViewModel(ServerDescription description, IUiVpnConnection uiVpnConnection,
            SidePanelGroupDescriptor group, IAppSettingsManager settings)
            : base(group, description.ServerConnectRelatedInfo.Name)
        {
            _description = description;
            _uiVpnConnection = uiVpnConnection;
            _settings = settings;
            // The left icon is derived from the server's country name.
            ParseLeftIcon(_description.MetaData.CountryName);
        }

        public string Name => _description.ServerConnectRelatedInfo.Name;
        
        public string CountryCode => _description.MetaData.CountryCode;

        /// <summary>
        /// The protocol is read from the app settings at click time, and the server category falls
        /// back to Standard when no description is present. The server is passed as
        /// DirectServerToConnect, and the connection is tagged as coming from search results.
        /// </summary>
        public override async Task Connect() => await _uiVpnConnection.Connect(new UiConnectParameters
        {
            Query = new VpnServerQuery(_settings.Get().VpnProtocol, _description?.MetaData.Category() ?? ServerGroup.Standard),
            DirectServerToConnect = _description,
            ConnectionType = ConnectionType.Search,
            AnalyticsData = new AnalyticsData
            {
                ConnectionAnalyticType = ConnectionAnalyticType.SearchResults
            }
        });
    }
}
