namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

/// <summary>
/// Event that represents change of suspension status of AutoConnect
/// </summary>
public sealed class AutoConnectSuspendedStateChanged(bool suspendAutoConnect) : IBaseEvent
{
    /// <summary>
    /// Carries the new state: true suspends auto-connect, false resumes it.
    /// </summary>
    public bool SuspendAutoConnect { get; } = suspendAutoConnect;
}
