using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Search;

/// <summary>
/// Represents the view model for a search group result.
/// </summary>
public class SearchGroupResultViewModel :
    SearchItemViewModel, IListenServerGroupChanged<ICountryServerGroup>
{
    private readonly IVpnConnectionController _uiVpnConnection;
    /// <summary>
    /// Not readonly so a replacement group can be swapped in, keeping the row's connect target
    /// current without rebuilding the row.
    /// </summary>
    private ICountryServerGroup _country;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchGroupResultViewModel"/> class.
    /// </summary>
    /// <param name="country">The search connectable.</param>
    /// <param name="uiVpnConnection">The UI VPN connection.</param>
    /// <param name="groupId">The group ID.</param>
    /// <param name="translationProvider">The translation provider.</param>
    public SearchGroupResultViewModel(
        ICountryServerGroup country,
        IVpnConnectionController uiVpnConnection,
        SidePanelGroupDescriptor groupId,
        ITranslationProvider translationProvider)
    : base(groupId, country.Name, country.CityName, country.CityCount, country.IsVirtualServer,
        TranslationKeys.ServerVirtual, TranslationKeys.CitiesAvailable, translationProvider)
    {
        _country = country;
        _uiVpnConnection = uiVpnConnection;
        // The icon is derived once from the initial country code; a later group swap does not
        // refresh it.
        ParseLeftIconByCountryCode(_country.CountryCode);
    }

    /// <summary>
    /// Gets the name of the instance.
    /// </summary>
    public string Name => _country.Name;

    /// <summary>
    /// Gets the key of the instance.
    /// </summary>
    public string CountryCode => _country.CountryCode;

    /// <summary>
    /// Connects to the VPN server.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public override async Task Connect()
    {
        // State is set from outside by the results list; while it shows a connecting state a
        // second click does nothing.
        if (State.VpnStateInProgressOfConnecting())
        {
            return;
        }

        // Unlike the country list row this connects at once, with no delay or running flag.
        await _uiVpnConnection
            .Connect(new UiConnectParameters
            {
                Query = _country.Query(),
                ConnectionType = ConnectionType.Country,
                AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = IsFromDashboard
                                 ? ConnectOrigin.Dashboard
                                 : ConnectOrigin.Search,
                },
            });
    }

    /// <summary>
    /// Called when the server group is changed.
    /// </summary>
    /// <param name="newGroup">The new server group.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task OnServerGroupChanged(ICountryServerGroup newGroup)
    {
        // A null replacement is ignored so Connect always has a group to build a query from.
        if (newGroup is not null)
        {
            _country = newGroup;
        }

        await Task.CompletedTask;
    }
}
