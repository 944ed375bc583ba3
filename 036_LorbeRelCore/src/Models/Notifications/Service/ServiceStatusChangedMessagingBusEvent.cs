using LorbeRel.Core.Models.Resiliency;

namespace LorbeRel.Core.Models.Notifications.Service
{
    /// <summary>
    /// Event carrying a resiliency service status, fixed by the constructor and read-only
    /// afterwards.
    /// </summary>
    public class ServiceStatusChangedMessagingBusEvent : Event
    {
        public ServiceStatusChangedMessagingBusEvent(ServiceStatus status)
        {
            Status = status;
        }

        public ServiceStatus Status { get; }
    }
}
