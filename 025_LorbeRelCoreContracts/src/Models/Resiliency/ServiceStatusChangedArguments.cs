/*
 * Immutable carrier of one ServiceStatus, set only by the constructor.
 */
namespace LorbeRel.Core.Contracts.Models.Resiliency;

public class ServiceStatusChangedArguments(ServiceStatus status)
{
    public ServiceStatus Status { get; } = status;
}
