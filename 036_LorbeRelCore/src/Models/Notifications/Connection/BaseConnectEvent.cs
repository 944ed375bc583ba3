/*
 * Base for connection events. It holds an optional time value, a server string, an optional server
 * description and a provider version. All four are fixed at construction, and the last two default
 * to null when omitted.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications.Connection;

public abstract class BaseConnectEvent : Event
{
    protected BaseConnectEvent(int? timeValue, string server, ServerDescription serverDescription = null, string vpnProviderVersion = null)
    {
        TimeValue = timeValue;
        Server = server;
        ServerDescription = serverDescription;
        VPNProviderVersion = vpnProviderVersion;
    }

    public string Server { get; }

    public ServerDescription ServerDescription { get; }
    public int? TimeValue { get; }

    public string VPNProviderVersion { get; }
}
