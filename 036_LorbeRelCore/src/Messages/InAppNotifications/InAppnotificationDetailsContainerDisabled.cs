using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.InAppNotifications;

/// <summary>
/// Published when the in-app notification details container is deactivated.
/// </summary>
public sealed record InAppnotificationDetailsContainerDisabled : IUiEvent;
