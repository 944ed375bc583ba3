using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates;

/// <summary>
/// Remove when updater service is fully operational and we no longer need sandbox fallback \o/
/// </summary>
[Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
public sealed class AppShutdownRequestedFromSandbox : IEvent
{
    /// <summary>
    /// Path of the update executable passed along with the shutdown request.
    /// </summary>
    public string UpdateExePath { get; }

    public AppShutdownRequestedFromSandbox(string updateExePath)
    {
        UpdateExePath = updateExePath;
    }
}
