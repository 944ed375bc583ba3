using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Messages.Status;

/// <summary>
/// Raised when the user starts a connection from the UI that changes the current one (another
/// location, server or group). Like DisconnectAttempt it carries no data: handlers react to the
/// type alone, for example by cancelling a request about the connection being left.
/// </summary>
public sealed class UiChangeConnectionAttempt : IBaseEvent
{
}
