using LorbeRel.Application.ViewModels.SidePanel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.ViewModels.Search;

/// <summary>
/// Represents the view model for a search region result.
/// </summary>
public class SearchRegionResultViewModel : SearchItemViewModel
{
    private readonly ICityServerGroup _city;
    private readonly IVpnConnectionController _uiVpnConnection;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchRegionResultViewModel"/> class.
    /// </summary>
    /// <param name="city">The search connectable.</param>
    /// <param name="uiVpnConnection">The UI VPN connection.</param>
    /// <param name="group">The group ID.</param>
    /// <param name="translationProvider">The translation provider.</param>
    public SearchRegionResultViewModel(
        ICityServerGroup city,
        IVpnConnectionController uiVpnConnection,
        SidePanelGroupDescriptor group,
        ITranslationProvider translationProvider)
        : base(group, city.Name, city.CountryName, city.IsVirtualServer,
            TranslationKeys.ServerVirtual, translationProvider)
    {
        _city = city;
        _uiVpnConnection = uiVpnConnection;
        // The flag is taken from the city's country code, since a city has no code of its own.
        ParseLeftIconByCountryCode(_city.CountryCode);
    }

    /// <summary>
    /// Exposed for matching, but the results list updates state only for country and server rows,
    /// so city rows stay Disconnected.
    /// </summary>
    public string CountryCode => _city.CountryCode;

    /// <summary>
    /// Connects to the VPN server.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public override async Task Connect()
    {
        // Ignores the click while this row already shows a connecting state.
        if (State.VpnStateInProgressOfConnecting())
        {
            return;
        }

        // The city query and the City connection type are sent, so the controller picks a server
        // within that city rather than the whole country.
        await _uiVpnConnection
            .Connect(new UiConnectParameters
            {
                Query = _city.Query(),
                ConnectionType = ConnectionType.City,
                AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = IsFromDashboard
                                 ? ConnectOrigin.Dashboard
                                 : ConnectOrigin.Search,
                },
            });
    }
}
