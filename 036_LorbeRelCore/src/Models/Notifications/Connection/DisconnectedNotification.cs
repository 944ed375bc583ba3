/*
 * Connection event that always passes null as the server description, leaving time, server and
 * provider version.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class DisconnectedNotification : BaseConnectEvent
{
    public DisconnectedNotification(int? timeValue, string server, string vpnProviderVersion) :
        base(timeValue, server, null, vpnProviderVersion)
    {
    }
}
