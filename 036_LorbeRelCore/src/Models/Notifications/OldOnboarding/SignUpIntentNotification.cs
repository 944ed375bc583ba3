/*
 * Notification event deriving from Event, with no data of its own.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.OldOnboarding;

public sealed class SignUpIntentNotification : Event
{
    public SignUpIntentNotification()
    {
    }
}
