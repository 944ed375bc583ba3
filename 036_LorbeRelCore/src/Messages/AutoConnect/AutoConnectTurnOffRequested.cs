namespace LorbeRel.Core.Messages.AutoConnect;

using BrareVan.Communication.InProcess;

/// <summary>
/// Event that represents a request to turn off AutoConnect by the user.
/// </summary>
public sealed class AutoConnectTurnOffRequested(string reason) : IBaseEvent
{
    /// <summary>
    /// Reason is free text; nothing here rejects null or empty values.
    /// </summary>
    public string Reason { get; } = reason;
}
