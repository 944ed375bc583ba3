using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// Reconnects the VPN after the service restarted, when the service status changes.
/// </summary>
public interface IVpnConnectionAfterRestartService
{
    Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct);
}
