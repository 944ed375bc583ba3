/*
 * Event whose only payload is a UTC timestamp, taken when the instance is created, unlike Command,
 * which uses local time.
 */
using BrareVan.Communication.InProcess;
using System;

namespace LorbeRel.Core.Models.Notifications.Login;

public class VpnConnectionAuthErrorOccured : IBaseEvent
{
    public DateTime TimeStamp { get; }

    public VpnConnectionAuthErrorOccured()
    {
        TimeStamp = DateTime.UtcNow;
    }
}
