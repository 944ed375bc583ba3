/*
 * Declares an auto-connect contract: a connect call that reports a bool, plus reactions to a
 * service status change and to a user change with a service-ready flag.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Services.AutoConnect;

public interface IAutoConnectPreferencesHandler
{
    Task<bool> ConnectIfAnyAutoConnectIsEnabled();

    Task OnServiceStatusChanged(ServiceStatusChangedArguments e, CancellationToken cancellationToken);

    Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct);
}
