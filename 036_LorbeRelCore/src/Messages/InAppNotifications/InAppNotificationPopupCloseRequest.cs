/*
 * UI event with no payload, so publishing an instance is the entire request.
 */
namespace LorbeRel.Core.Messages.InAppNotifications;

using LorbeRel.Core.Interfaces.Messaging;

public sealed class InAppNotificationPopupCloseRequest : IUiEvent
{
}
