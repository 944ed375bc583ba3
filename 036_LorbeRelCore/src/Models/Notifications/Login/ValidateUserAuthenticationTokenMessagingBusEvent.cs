/*
 * Empty sealed event type whose type alone conveys the message.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Login;

public sealed class ValidateUserAuthenticationTokenMessagingBusEvent : Event
{
}
