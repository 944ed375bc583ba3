using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.Testing;

namespace LorbeRel.Service.Testing;

/// <summary>
/// Testing only: an unhandled exception on a thread of its own ends the service process, as a crash.
/// </summary>
public sealed class ServiceCrashSimulatorGrpc : IServiceCrashSimulatorGrpc, IGrpcService<IServiceCrashSimulatorGrpc>
{
    public Task SimulateServiceCrash()
    {
        new Thread(() => throw new InvalidOperationException("Simulated service crash")).Start();
        return Task.CompletedTask;
    }
}
