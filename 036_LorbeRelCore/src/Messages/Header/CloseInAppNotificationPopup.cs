using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Header;

/// <summary>
/// Asks the in-app notifications container to close its popup.
/// </summary>
public sealed record CloseInAppNotificationPopup : IUiEvent;
