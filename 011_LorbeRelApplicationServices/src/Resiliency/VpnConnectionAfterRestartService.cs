using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// The restart reconnect MeshnetAutoConnectSynchronizer runs among the service status handlers. No
/// part holds what it does, so it does nothing (auto-connect still runs after it).
/// </summary>
public sealed class VpnConnectionAfterRestartService : IVpnConnectionAfterRestartService
{
    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct) => Task.CompletedTask;
}
