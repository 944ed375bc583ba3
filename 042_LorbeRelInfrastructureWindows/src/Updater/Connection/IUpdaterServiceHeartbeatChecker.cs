using System;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

/// <summary>
/// Sends periodic heartbeats to the update service and raises HeartbeatFailed when one fails.
/// </summary>
public interface IUpdaterServiceHeartbeatChecker
{
    event EventHandler? HeartbeatFailed;

    void Start(IUpdateServiceClientSessionManager serviceClientSessionManager);
}
