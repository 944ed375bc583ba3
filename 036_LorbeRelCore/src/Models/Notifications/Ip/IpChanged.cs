/*
 * IEvent wrapping an IpInsightsInformation instance; it has the same payload shape as
 * IpResolvedEventArgs but is sent as a bus event.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Models.Notifications.Ip;

public sealed class IpChanged : IEvent
{
    public IpChanged(IpInsightsInformation ipInsightsInformation)
    {
        IpInsightsInformation = ipInsightsInformation;
    }

    public IpInsightsInformation IpInsightsInformation { get; }
}
