/*
 * Declares the two callbacks that carry service status changes and user changes, the latter with a
 * service-readiness flag, into Meshnet synchronization.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Meshnet
{
    public interface IMeshnetPreferencesHandler
    {
        Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken);
        
        Task OnUserChanged(User user, bool isServiceReady, CancellationToken token);
    }
}
