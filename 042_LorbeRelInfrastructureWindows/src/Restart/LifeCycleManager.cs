using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Discovery;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.ServiceProxy.Restart;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Windows.Restart;

/// <summary>
/// Shuts down and restarts the app (a new instance of the current executable, then this one ends)
/// and asks the service to restart itself over its IRestartGrpc pipe.
/// </summary>
public class LifeCycleManager : ILifeCycleManager
{
    private readonly PipeCaller<IRestartGrpc> _restartClient;
    private readonly ILogger<LifeCycleManager> _logger;

    /// <summary>
    /// Set while a service restart was asked for and the app waits for the restarted service.
    /// </summary>
    private volatile bool _awaitingServiceRestart;

    public LifeCycleManager(IPipeDiscovery pipeDiscovery, ILogger<LifeCycleManager> logger)
    {
        _restartClient = pipeDiscovery.GetCaller<IRestartGrpc>();
        _logger = logger;
    }

    public event EventHandler<EventArgs>? ApplicationShutdownRequested;

    /// <summary>
    /// A listener (the app's bootstrapper) ends the app itself once its shutdown steps have run;
    /// with none, the app ends here.
    /// </summary>
    public void ShutdownApp()
    {
        if (ApplicationShutdownRequested is { } shutdownRequested)
        {
            shutdownRequested(this, EventArgs.Empty);
            return;
        }

        var application = global::System.Windows.Application.Current;
        if (application != null)
        {
            application.Dispatcher.Invoke(() => application.Shutdown());
        }
        else
        {
            Environment.Exit(0);
        }
    }

    public void RestartApp()
    {
        var path = Environment.ProcessPath;
        if (string.IsNullOrEmpty(path))
        {
            _logger.LogError("Cannot restart the app: the executable path is unknown");
            return;
        }

        var startInfo = new ProcessStartInfo(path) { UseShellExecute = false };
        foreach (var argument in Environment.GetCommandLineArgs().Skip(1))
        {
            startInfo.ArgumentList.Add(argument);
        }

        _logger.LogInformation("Restarting the app");
        Process.Start(startInfo);
        ShutdownApp();
    }

    public Task SetRestartAwaiterToFalse(CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        _awaitingServiceRestart = false;
        return Task.CompletedTask;
    }

    public Task Restart()
    {
        RestartApp();
        return Task.CompletedTask;
    }

    public async Task RestartService()
    {
        _awaitingServiceRestart = true;
        var requested = await _restartClient.InvokeFirstOrDefault(c => c.RestartAfterUpdate(), false).ConfigureAwait(false);
        if (!requested)
        {
            _awaitingServiceRestart = false;
            _logger.LogWarning("The service did not take the restart request");
        }
    }
}
