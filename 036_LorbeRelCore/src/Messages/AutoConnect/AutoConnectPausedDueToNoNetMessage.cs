using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>
/// Auto-connect paused because there is no network; AutoConnectMessagesHandler tells the user.
/// </summary>
public sealed record AutoConnectPausedDueToNoNetMessage : IEvent;
