/*
 * Chooses a connection target and its backups. PickBestServer first asks the remote requester for
 * up to ServerAmount recommendations. It falls back to the local picker's ordered list when the
 * answer is null or empty, or when the request throws anything other than a cancellation the
 * caller asked for. Parameters turns either list into the result: the first server is the target,
 * the rest are backups, the selection rule comes from the query, and a code records why the
 * fallback happened. Lookup by id also tries the local list before the remote one.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using FendaTo.BridaLia.Enums;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.ServerPicker;

/// <summary>
/// Picks the server to connect to: the API's recommendation first, the best servers of the cached
/// list when the API gives none or fails. The rest of the list comes along as backups. Finding no
/// server at all is a LorbeRelCoreException.
/// </summary>
public class ServerPicker : IServerPicker
{
    // The recommendation request's default amount (RecommendedServerDto).
    private const int ServerAmount = 20;

    private readonly IRemoteServerRequester _remoteServerRequester;
    private readonly ILocalServerPicker _localServerPicker;
    private readonly ILogger<ServerPicker> _logger;

    public ServerPicker(IRemoteServerRequester remoteServerRequester, ILocalServerPicker localServerPicker, ILogger<ServerPicker> logger)
    {
        _remoteServerRequester = remoteServerRequester;
        _localServerPicker = localServerPicker;
        _logger = logger;
    }

    public async Task<VpnConnectionServerPickerParameters> PickBestServer(VpnServerQuery query, CancellationToken ct = default)
    {
        // Every path that reaches the cached list overwrites this first, so Unknown never appears
        // in a result.
        var exceptionCode = ServerPickerExceptionCode.Unknown;
        try
        {
            var recommended = await _remoteServerRequester.GetBestServers(query, ServerAmount, ct).ConfigureAwait(false);
            // A null response, a null list and a zero-length list all fall back. When the list is
            // used, the API's own code is passed through as it is.
            if (recommended?.ServerDescriptionList is { Length: > 0 } list)
            {
                return Parameters(recommended.RecommendationId, list, query, ServerListSource.RecommendedByApi, recommended.ServerPickerExceptionCode);
            }

            // A response without servers keeps the API's own code. Only a null response gets
            // RecommendationsApiEmptyServerList.
            exceptionCode = recommended?.ServerPickerExceptionCode ?? ServerPickerExceptionCode.RecommendationsApiEmptyServerList;
        }
        catch (OperationCanceledException) when (ct.IsCancellationRequested)
        {
            // Only a cancellation requested through ct propagates. An OperationCanceledException
            // while ct is not cancelled counts as an API failure, and the cached list is used.
            throw;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Server recommendation failed, picking from the cached list");
            exceptionCode = ServerPickerExceptionCode.RecommendationsApiGenericFailure;
        }

        // The fallback takes no token, so cancelling after the API step does not stop it.
        var cached = await _localServerPicker.GetBestServersOrdered(query, ServerAmount).ConfigureAwait(false);
        if (cached is not { Length: > 0 })
        {
            // This throws only when the cache also yields nothing, so Parameters never receives an
            // empty array and servers[0] stays in range.
            throw new LorbeRelCoreException("No server matches the query");
        }

        // A pick from the cache has no recommendation behind it, so its id is Guid.Empty.
        return Parameters(Guid.Empty, cached, query, ServerListSource.CachedServerList, exceptionCode);
    }

    /// <summary>
    /// int.MaxValue makes Take keep the whole filtered, ordered list.
    /// </summary>
    public Task<ServerDescription[]> CachedServersOrdered(VpnServerQuery query) =>
        _localServerPicker.GetBestServersOrdered(query, int.MaxValue);

    /// <summary>
    /// The remote requester is asked only when the cache has no server with this id. If both miss,
    /// the caller gets whatever the requester returns.
    /// </summary>
    public async Task<ServerDescription> GetServerById(int id, CancellationToken ct = default) =>
        await _localServerPicker.GetServerById(id).ConfigureAwait(false)
        ?? await _remoteServerRequester.GetServerById(id, ct).ConfigureAwait(false);

    private static VpnConnectionServerPickerParameters Parameters(
        Guid recommendationId,
        ServerDescription[] servers,
        VpnServerQuery query,
        ServerListSource listSource,
        ServerPickerExceptionCode exceptionCode) =>
        new()
        {
            RecommendationId = recommendationId,
            ServerDescription = servers[0],
            BackUpServerDescriptions = servers.Skip(1).ToArray(),
            SelectionRule = SelectionRule(query),
            ListSource = listSource,
            ServerPickerExceptionCode = exceptionCode
        };

    /// <summary>
    /// Patterns are tried in order, so the most specific field wins: SpecificServerID beats CityId,
    /// and CityId beats CountryId. Specialty means a group other than Any or Standard. For example,
    /// a specialty group with CountryId set gives SpecialtyServerWithCountry, while CityId gives
    /// City whatever the group. A null query matches no property pattern and leaves specialty
    /// false, so it gives Recommended.
    /// </summary>
    private static ServerSelectionRule SelectionRule(VpnServerQuery query)
    {
        var specialty = query != null && query.ServerGroup is not (ServerGroup.Any or ServerGroup.Standard);
        return query switch
        {
            { SpecificServerID: not null } => specialty ? ServerSelectionRule.SpecialtyServerWithSpecificServer : ServerSelectionRule.SpecificServer,
            { CityId: not null } => ServerSelectionRule.City,
            { CountryId: not null } => specialty ? ServerSelectionRule.SpecialtyServerWithCountry : ServerSelectionRule.Country,
            _ when specialty => ServerSelectionRule.SpecialtyServer,
            _ => ServerSelectionRule.Recommended
        };
    }
}
