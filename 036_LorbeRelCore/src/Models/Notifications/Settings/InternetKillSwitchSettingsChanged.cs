/*
 * Empty IEvent that signals a kill switch settings change and carries no values.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

public sealed class InternetKillSwitchSettingsChanged : IEvent
{
}
