/*
 * Forwards each service status change to the event source as a ServiceStatusChanged event carrying
 * only the status value, passing the caller's cancellation token through.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using Melranex.Communication.Pipes.PubSub;
using LorbeRel.Core.Models.Notifications.Service;

namespace LorbeRel.Application.Services.Resiliency
{
    public class ServiceStatusChangedPublisher : IOnServiceStatusChange
    {
        private readonly IEventSource _events;

        public ServiceStatusChangedPublisher(IEventSource events) =>
            _events = events;

        public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken) =>
            _events.Publish(new ServiceStatusChanged(status.Status), cancellationToken);
    }
}
