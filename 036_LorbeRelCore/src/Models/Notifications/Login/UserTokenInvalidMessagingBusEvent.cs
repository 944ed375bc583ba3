/*
 * Obsolete-marked Event with no data, signalling an invalid user token.
 */
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

[Obsolete("Remove once Google analytics are phased out")]
public sealed class UserTokenInvalidMessagingBusEvent : Event
{
}
