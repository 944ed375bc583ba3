/*
 * Declares analytics for two server requests, recommendations and server list; each request has an
 * attempt event and a result event that carries its HttpRequestResult.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Contracts;

namespace LorbeRel.Infrastructure.Servers.Api;

public interface IServerAnalyticsSender
{
    void SendRecommendationsResultAnalytics(HttpRequestResult<Server[]> result);

    void SendRecommendationsAttemptAnalytics();

    void SendServersResultAnalytics(HttpRequestResult<ServerStatus[]> result);

    void SendServersAttemptAnalytics();
}
