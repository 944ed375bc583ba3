using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.InAppNotifications;

/// <summary>
/// Asks the in-app notification details container to close.
/// </summary>
public sealed record InAppnotificationDetailsContainerCloseRequest : IUiEvent;
