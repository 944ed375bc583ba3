using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// Resumes the last VPN state once the user and the service are known.
/// </summary>
public interface ILastVpnStateResumer
{
    Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct);

    Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct);
}
