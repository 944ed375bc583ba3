/*
 * Event carrying a new service status, fixed at construction.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Models.Notifications.Service;

public sealed class ServiceStatusChanged : IBaseEvent
{
    public ServiceStatus Status { get; }

    public ServiceStatusChanged(ServiceStatus status)
    {
        Status = status;
    }
}
