/*
 * App event hook called with service status change arguments and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IOnServiceStatusChange : IAppEvent
    {
        Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken cancellationToken);
    }
}
