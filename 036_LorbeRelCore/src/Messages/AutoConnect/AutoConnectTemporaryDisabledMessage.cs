using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.AutoConnect;

/// <summary>
/// Auto-connect was turned off for now; AutoConnectMessagesHandler offers the connection settings.
/// </summary>
public sealed record AutoConnectTemporaryDisabledMessage : IEvent;
