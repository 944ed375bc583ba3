/*
 * Callback receiving a ServiceStatus wrapped in arguments, plus a cancellation token.
 */
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IOnServiceStatusChange
{
    Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken);
}
