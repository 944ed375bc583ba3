/*
 * Event carrying updated IP insight data. The alias binds IBaseEvent to the LorbeRel messaging
 * interface rather than the one in the imported namespace.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Models.Notifications.Ip;

public sealed class IpInsightsChanged : IBaseEvent
{
    public IpInsightsInformation IpInsightsInformation { get; }

    public IpInsightsChanged(IpInsightsInformation ipInsightsInformation)
    {
        IpInsightsInformation = ipInsightsInformation;
    }
}
