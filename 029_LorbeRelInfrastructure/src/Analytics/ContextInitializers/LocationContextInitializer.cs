/*
 * Refreshes location in the analytics context at initialization and whenever the IP changes, in
 * both cases by returning the setter's task directly. The content of the IP change message is not
 * used, because the setter performs its own lookup.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers
{
    public class LocationContextInitializer : IAnalyticsContextInitializer,
        IHandleMessage<IpChangedMessagingBusEvent>
    {
        private readonly ILocationContextSetter _locationContextSetter;

        public LocationContextInitializer(ILocationContextSetter locationContextSetter)
        {
            _locationContextSetter = locationContextSetter;
        }

        public Task Initialize()
        {
            return _locationContextSetter.TrySettingLocation();
        }

        public Task Handle(IpChangedMessagingBusEvent message)
        {
            return _locationContextSetter.TrySettingLocation();
        }
    }
}
