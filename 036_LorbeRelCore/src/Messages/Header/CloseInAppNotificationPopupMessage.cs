using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Header;

/// <summary>
/// Asks the header to close the in-app notification popup.
/// </summary>
public sealed record CloseInAppNotificationPopupMessage : IUiEvent;
