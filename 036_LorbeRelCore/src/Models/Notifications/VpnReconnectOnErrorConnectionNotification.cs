/*
 * Obsolete-marked marker event with no fields; its type alone carries meaning.
 */
using System;

namespace LorbeRel.Core.Models.Notifications
{
    [Obsolete("Remove once Google analytics are phased out")]
    public class VpnReconnectOnErrorConnectionNotification : Event
    { }
}
