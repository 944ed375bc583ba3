/*
 * Asynchronously passes on a ServiceStatusChangedArguments value describing a service status
 * change.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Resiliency;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Core.Services.Resiliency
{
    public interface IServiceStatusNotifier
    {
        Task Notify(ServiceStatusChangedArguments status);
    }
}
