/*
 * Decides, for the current connection, whether a different server group should be suggested. When
 * connected, it walks the current groups in order. If a group's cached ordered servers still
 * include the connected server's id, no suggestion is made. Otherwise the last country group whose
 * code matches the connected server's country is returned.
 */
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.Servers;

public class ConnectedServerMaintenanceStatusCheck
{
    public ConnectedServerMaintenanceStatusCheck(IServerGroups currentGroups, VpnConnectionStatus currentStatus, IServerPicker serverPicker)
    {
        _currentGroups = currentGroups;
        _currentStatus = currentStatus;
        _serverPicker = serverPicker;
    }

    public async Task<Option<IServerGroup>> Check()
    {
        // When not connected the result is null rather than an empty Option. When connected it is
        // Some wrapping a group that may itself be null.
        return _currentStatus.State == VpnState.Connected ? Option<IServerGroup>.Some(await FindNewRecommendedGroup(_currentStatus.Description.ServerConnectRelatedInfo.Id, _currentStatus.Description.MetaData.CountryCode)) : null;
    }    

    private async Task<IServerGroup> FindNewRecommendedGroup(int serverId, string countryCode)
    {
        IServerGroup recommendedGroup = null;
        foreach (IServerGroup group in await _currentGroups.Groups())
        {
            // Each group's query runs against the picker's cached servers in turn. The loop stops
            // at the first group still holding the server, and any matching country seen before
            // that is discarded.
            if ((await _serverPicker.CachedServersOrdered(group.Query())).Any(x => x.ServerConnectRelatedInfo.Id == serverId))
            {
                return null;
            }
             if (group is ICountryServerGroup countryServerGroup && countryServerGroup.CountryCode == countryCode)
            {
                recommendedGroup = countryServerGroup;
            }
        }
        return recommendedGroup;
    }

    private readonly IServerGroups _currentGroups;
    private readonly VpnConnectionStatus _currentStatus;
    private readonly IServerPicker _serverPicker;
}
