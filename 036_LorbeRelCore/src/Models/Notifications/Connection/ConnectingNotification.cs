/*
 * Connection event that passes a time value, a server and an optional VPN provider version on to
 * BaseConnectEvent.
 */
namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectingNotification : BaseConnectEvent
{
    public ConnectingNotification(int? timeValue, string server, string vpnProviderVersion = null) 
        : base(timeValue, server, vpnProviderVersion: vpnProviderVersion)
    {
    }
}
