/*
 * Event records that startup handlers publish: one starts network polling tagged with its source,
 * one marks a logged-out start.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.UIServices.Shell.Startup;

public sealed record InitiatePollingForNetworkConnection(NetworkPollingSource source) : IBaseEvent
{
    public NetworkPollingSource Source { get; } = source;
}

public sealed record AppInitializedWithLoggedOutUser : IBaseEvent;
