/*
 * Server-related messages. RecommendedServerChanged, ShowServersPopup, UpdateRecentServers and
 * UpdateServers implement the IBaseEvent alias from the messaging interfaces namespace, which
 * takes precedence over the one from BrareVan.Communication.InProcess.
 * ReconnectToPreviousServerRequested implements IToastNotificationPublishMessage instead. Only two
 * carry data: a ServerDescription, and a server group with a placement target.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Messages.Servers;

public class RecommendedServerChanged : IBaseEvent
{
    public RecommendedServerChanged(ServerDescription server)
    {
        RecommendedServer = server;
    }

    public ServerDescription RecommendedServer { get; }
}

public sealed class ReconnectToPreviousServerRequested : IToastNotificationPublishMessage
{
}

public record ShowServersPopup : IBaseEvent
{
    public ShowServersPopup(IServerGroup serverGroup, object placementTarget)
    {
        PlacementTarget = placementTarget;
        ServerGroup = serverGroup;
    }

    /// <summary>
    /// Typed as object, so any placement target can be passed and readers must cast it to a
    /// concrete type.
    /// </summary>
    public object PlacementTarget { get; }

    public IServerGroup ServerGroup { get; }
}

public sealed class UpdateRecentServers : IBaseEvent
{
}

public record UpdateServers : IBaseEvent;
