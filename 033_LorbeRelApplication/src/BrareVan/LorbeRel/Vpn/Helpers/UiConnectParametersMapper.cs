using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>
/// Builds the connect parameters for a dedicated server: the server itself, a dedicated-server query
/// by its location, id and uuid, and the analytics of the request.
/// </summary>
public static class UiConnectParametersMapper
{
    public static UiConnectParameters MapToUiParameters(ServerDescription server, string dedicatedServerUuid,
        ConnectAnalyticsData analyticsData)
    {
        return new UiConnectParameters
        {
            DirectServerToConnect = server,
            Query = new VpnServerQuery(
                default(VpnProtocol?),
                ServerGroup.Dedicated_server,
                server.MetaData.CountryId,
                server.MetaData.CityId,
                server.ServerConnectRelatedInfo.Id,
                false,
                dedicatedServerUuid),
            ConnectionType = ConnectionType.DedicatedServer,
            AnalyticsData = analyticsData
        };
    }
}
