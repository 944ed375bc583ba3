using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Servers.Api;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// Asks the API (IServerProvider) for servers: the recommendation endpoint picks the best servers
/// for a query on the server side, and single servers are fetched by id. Results are mapped to
/// ServerDescription as the server list is.
/// </summary>
public class ServerSideServerRequester : IRemoteServerRequester
{
    private readonly IServerProvider _serverProvider;
    private readonly VpnServers _vpnServers;

    public ServerSideServerRequester(IServerProvider serverProvider, VpnServers vpnServers)
    {
        _serverProvider = serverProvider;
        _vpnServers = vpnServers;
    }

    /// <summary>
    /// No coordinates are sent: the API places the user by the request's address. A query for
    /// one server asks for that server by id instead.
    /// </summary>
    public async Task<ApiRecommendedServerDescriptions> GetBestServers(VpnServerQuery vpnServerQuery, int count, CancellationToken cts = default)
    {
        if (vpnServerQuery.SpecificServerID is { } serverId)
        {
            var server = await GetServerById(serverId, cts).ConfigureAwait(false);
            return new ApiRecommendedServerDescriptions
            {
                RecommendationId = System.Guid.Empty,
                ServerDescriptionList = server == null ? [] : [server]
            };
        }

        var request = new RecommendedServerDto(
            null,
            vpnServerQuery.Protocol,
            vpnServerQuery.ServerGroup,
            vpnServerQuery.CountryId,
            vpnServerQuery.CityId,
            count);
        var recommended = await _serverProvider.Recommended(request, cts).ConfigureAwait(false);

        var servers = (recommended.ServerList ?? [])
            .Where(s => s != null)
            .Select(_vpnServers.Map)
            .Where(s => !vpnServerQuery.DedicatedIpExcluded || !s.MetaData.IsDedicatedIpServer)
            .ToArray();

        return new ApiRecommendedServerDescriptions
        {
            RecommendationId = recommended.RecommendationId,
            ServerDescriptionList = servers,
            ServerPickerExceptionCode = recommended.ServerPickerExceptionCode
        };
    }

    public async Task<ServerDescription> GetServerById(int id, CancellationToken cts = default)
    {
        var server = await _serverProvider.GetServerById(id, cts).ConfigureAwait(false);
        return server == null ? null : _vpnServers.Map(server);
    }
}
