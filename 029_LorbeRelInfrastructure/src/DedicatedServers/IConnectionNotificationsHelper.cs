/*
 * Three overloads show a could-not-connect notification. One works from an HTTP result holding
 * dedicated server info, one from a server status, and one takes no detail. The alias selects the
 * ServerStatus type from the Security contracts namespace.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;
using ServerStatus = BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.ServerStatus;

namespace LorbeRel.Infrastructure.DedicatedServers;

public interface IConnectionNotificationsHelper
{
    void ShowNotificationForCouldNotConnect(
        HttpRequestResult<GetDedicatedServerInfoResponse> serverInfoResponse);

    void ShowNotificationForCouldNotConnect(ServerStatus serverStatus);

    void ShowNotificationForCouldNotConnect();
}
