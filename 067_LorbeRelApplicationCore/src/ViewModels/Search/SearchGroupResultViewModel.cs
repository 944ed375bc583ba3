/*
 * Represents one country search result: it shows the country name and an icon chosen from it, and
 * on Connect it starts a manual connection built from the country's query, tagged as coming from
 * search. It also receives updates to its country group, so later connects and the Name and
 * CountryCode properties use the newest group object.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchGroupResultViewModel : SearchItemViewModel, IListenServerGroupChanged<ICountryServerGroup>
    {
        private ICountryServerGroup _country;
        private readonly IUiVpnConnection _uiVpnConnection;

        public SearchGroupResultViewModel(ICountryServerGroup country, IUiVpnConnection uiVpnConnection, SidePanelGroupDescriptor groupId)
            : base(groupId, country.Name)
        {
            _country = country;
            _uiVpnConnection = uiVpnConnection;
            
            // The left icon is picked from the country name.
            ParseLeftIcon(_country.Name);
        }

        public string Name => _country.Name;

        public string CountryCode => _country.CountryCode;

        public override async Task Connect()
        {
            // Skipped while the item's state already shows a connect in progress, so repeated
            // clicks don't start a second attempt.
            if (State.VpnStateInProgressOfConnecting()) return;
            
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = _country.Query(),
                ConnectionType = ConnectionType.MANUAL,
                AnalyticsData = new AnalyticsData()
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.Search
                }
            });
        }

        public async Task OnServerGroupChanged(ICountryServerGroup newGroup)
        {
            // A null update is ignored and the current group is kept.
            if (newGroup != null) _country = newGroup;
            await Task.CompletedTask;
        }
    }
}
