/*
 * Represents one city search result, shown as "City (Country)" with the country's icon, which
 * connects through the city's query as a quick connection tagged as coming from search. Unlike the
 * country result, it keeps the city group it was created with for its whole life.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Core.ViewModels.Search
{
    public class SearchRegionResultViewModel : SearchItemViewModel
    {
        private readonly ICityServerGroup _city;
        private readonly IUiVpnConnection _uiVpnConnection;

        public SearchRegionResultViewModel(ICityServerGroup city, IUiVpnConnection uiVpnConnection, SidePanelGroupDescriptor group)
            : base(group, $"{city.Name} ({city.CountryName})")
        {
            _city = city;
            _uiVpnConnection = uiVpnConnection;
            
            ParseLeftIcon(_city.CountryName);
        }

        public string CountryCode => _city.CountryCode;

        public override async Task Connect()
        {
            // Ignored while a connect is already in progress for this item.
            if (State.VpnStateInProgressOfConnecting()) return;
            
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = _city.Query(),
                ConnectionType = ConnectionType.QUICK,
                AnalyticsData = new AnalyticsData()
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.Search
                }
            });
        }
    }
}
