/*
 * Connection event that passes all four base fields through, whereas the cancelled and
 * disconnected events pass a null server description.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectedSuccessNotification : BaseConnectEvent
{
    public ConnectedSuccessNotification(int? timeValue, string server, ServerDescription serverDescription, string vpnProviderVersion)
        : base(timeValue, server, serverDescription, vpnProviderVersion)
    {
    }
}
