/*
 * Reports a ServiceStatus value, which stays settable after construction.
 */
using LorbeRel.Core.Models.Resiliency;

namespace LorbeRel.Core.Messages.Status
{
    public struct ServiceRunningStatusMessage
    {
        public ServiceRunningStatusMessage(ServiceStatus status)
        {
            Status = status;
        }

        public ServiceStatus Status { get; set; }
    }
}
