/*
 * Data-free IEvent; its explicit empty constructor adds no behaviour.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Popups;

public sealed class InsecureWifiDetected : IEvent
{
    public InsecureWifiDetected()
    {
    }
}
