/*
 * Keeps the ISP part of the analytics context current by delegating to the ISP setter at
 * initialization and on two bus events. Initialization and service status changes trigger a fresh
 * lookup. An IP change instead reuses the insight information carried by the message, so no second
 * request is made.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.Ip;
using LorbeRel.Core.Models.Notifications.Service;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers
{
    public class IspContextInitializer : IAnalyticsContextInitializer,
        IHandleMessage<IpChangedMessagingBusEvent>,
        IHandleMessage<ServiceStatusChangedMessagingBusEvent>
    {
        private readonly IIspInformationContextSetter _ispInformationContextSetter;

        public IspContextInitializer(IIspInformationContextSetter ispInformationContextSetter)
        {
            _ispInformationContextSetter = ispInformationContextSetter;
        }

        public async Task Initialize()
        {
            await _ispInformationContextSetter.TrySettingIspInformation();
        }

        /// <summary>
        /// This handler runs synchronously, so it returns an already completed task.
        /// </summary>
        public Task Handle(IpChangedMessagingBusEvent message)
        {
            _ispInformationContextSetter.TrySettingIspInformation(message.IpInsightsInformation);
            return Task.CompletedTask;
        }

        public async Task Handle(ServiceStatusChangedMessagingBusEvent message)
        {
            await _ispInformationContextSetter.TrySettingIspInformation();
        }
    }
}
