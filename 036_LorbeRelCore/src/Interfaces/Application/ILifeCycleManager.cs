/*
 * Declares app shutdown and restart operations, both synchronous and asynchronous, plus a
 * cancellable SetRestartAwaiterToFalse and an ApplicationShutdownRequested event carrying plain
 * EventArgs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Application;

public interface ILifeCycleManager
{
    void ShutdownApp();

    void RestartApp();

    Task SetRestartAwaiterToFalse(CancellationToken ct);

    Task Restart();

    Task RestartService();

    event EventHandler<EventArgs> ApplicationShutdownRequested;
}
