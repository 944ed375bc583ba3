/*
 * Carries updated IP insights information as an Event. The constructor sets it once, and it is
 * exposed read-only afterwards.
 */
using LorbeRel.Core.Models.IP;

namespace LorbeRel.Core.Models.Notifications.Ip
{
    public class IpChangedMessagingBusEvent : Event
    {
        public IpChangedMessagingBusEvent(IpInsightsInformation ipInsightsInformation)
        {
            IpInsightsInformation = ipInsightsInformation;
        }

        public IpInsightsInformation IpInsightsInformation { get; }
    }
}
