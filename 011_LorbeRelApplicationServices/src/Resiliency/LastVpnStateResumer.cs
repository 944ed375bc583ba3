using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.Services.Resiliency;

/// <summary>
/// The last-state resumer MeshnetAutoConnectSynchronizer runs after auto-connect. No part holds what
/// it does, so it does nothing.
/// </summary>
public sealed class LastVpnStateResumer : ILastVpnStateResumer
{
    public Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct) => Task.CompletedTask;

    public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct) => Task.CompletedTask;
}
