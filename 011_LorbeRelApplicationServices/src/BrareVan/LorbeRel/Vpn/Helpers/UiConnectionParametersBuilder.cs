using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>
/// Connect parameters for the user's preferred location: the persisted query as it is stored, and
/// the connection type it stands for. No custom configuration override is applied here, so
/// isCustomConfigOverrideAllowed changes nothing.
/// </summary>
public class UiConnectionParametersBuilder : IUiConnectionParametersBuilder
{
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;

    public UiConnectionParametersBuilder(IPreferredLocationPersistedSettings preferredLocationSettings)
    {
        _preferredLocationSettings = preferredLocationSettings;
    }

    public async Task<UiConnectParameters> BuildFromPreferredLocationSettings(
        ConnectAnalyticsData analyticsData,
        bool isCustomConfigOverrideAllowed = true)
    {
        var query = await _preferredLocationSettings.GetPreferredLocationQuery();

        return new UiConnectParameters
        {
            Query = query,
            ConnectionType = ConnectionTypeOf(query),
            AnalyticsData = analyticsData
        };
    }

    /// <summary>
    /// The most specific part of the query decides: a dedicated server, a single server, a city, a
    /// country; a query with none of them is a quick connect in the standard groups and the whole
    /// category otherwise.
    /// </summary>
    private static ConnectionType ConnectionTypeOf(VpnServerQuery query)
    {
        var isStandard = query.ServerGroup is ServerGroup.Standard or ServerGroup.Any;

        if (query.DedicatedServerUuid is not null)
        {
            return ConnectionType.DedicatedServer;
        }

        if (query.SpecificServerID.HasValue)
        {
            return isStandard ? ConnectionType.Server : ConnectionType.CategoryServer;
        }

        if (query.CityId.HasValue)
        {
            return isStandard ? ConnectionType.City : ConnectionType.CategoryCity;
        }

        if (query.CountryId.HasValue)
        {
            return isStandard ? ConnectionType.Country : ConnectionType.CategoryCountry;
        }

        return isStandard ? ConnectionType.QuickConnect : ConnectionType.Category;
    }
}
