/*
 * Controls whether two named services keep running after the app shuts down. Changing the setting
 * saves it, publishes it through the pipe event source without waiting, then sets each service's
 * start type through the settings gRPC client under a retry policy. At shutdown, if background
 * processes are not allowed, it marks itself closing and requests both services to stop without
 * awaiting them.
 */
using Microsoft.Extensions.Logging;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Contracts.Models.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.ServiceProxy.Settings;
using Polly;
using Polly.Retry;

namespace LorbeRel.Application.Services.BackgroundProcess;

public class BackgroundProcessManager : IBackgroundProcessManager, IBeforeShutdown
{
    /// <summary>
    /// Becomes true only in OnBeforeShutdown when background processes are disallowed, and is never
    /// reset.
    /// </summary>
    public bool IsBackgroundProcessesClosing { get; private set; }
    private readonly TimeSpan _serviceStatusTimeout = TimeSpan.FromSeconds(5);

    private readonly IAppSettingsManager _settings;
    private readonly IEventSource _eventSource;
    private readonly ISettingsGrpc _settingsGrpc;
    private readonly ILogger<BackgroundProcessManager> _logger;
    private readonly AsyncRetryPolicy _retryPolicy;

    public BackgroundProcessManager(
        IAppSettingsManager settings,
        IEventSource eventSource,
        ISettingsGrpc settingsGrpc,
        ILogger<BackgroundProcessManager> logger)
    {
        _settings = settings;
        _eventSource = eventSource;
        _settingsGrpc = settingsGrpc;
        _logger = logger;
        // Any exception is retried up to 3 more times with 5 seconds between tries, so at most 4
        // attempts and about 15 seconds of waiting before the last exception propagates.
        _retryPolicy = Policy
            .Handle<Exception>()
            .WaitAndRetryAsync(3, _ => _serviceStatusTimeout);
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        if (_settings.Get().AllowBackgroundProcesses)
        {
            return Task.CompletedTask;
        }

        IsBackgroundProcessesClosing = true;

        // Both stops are started without awaiting; failures go to SafeIgnore with the logger, and
        // shutdown continues immediately.
        StopService("PelmeVikService", ct).SafeIgnore(_logger);
        StopService("lorberel-service", ct).SafeIgnore(_logger);

        return Task.CompletedTask;
    }

    public async Task OnAllowBackgroundProcessesChanged(bool enabled, CancellationToken ct)
    {
        _settings.Save(s => s.AllowBackgroundProcesses = enabled);

        PublishChange(enabled).SafeIgnore(_logger);

        // Services are updated in order. If the first still fails after retries, the exception
        // escapes and the second is never changed, though the setting is already saved and
        // published.
        await _retryPolicy.ExecuteAsync(token => SetStartType("lorberel-service", enabled, token), ct).ConfigureAwait(false);
        await _retryPolicy.ExecuteAsync(token => SetStartType("PelmeVikService", enabled, token), ct).ConfigureAwait(false);
    }

    // The client service stops the service and changes its start type (its settings gRPC methods).
    private Task StopService(string name, in CancellationToken ct) => _settingsGrpc.StopService(name);

    private async Task SetStartType(string name, bool enabled, CancellationToken ct)
    {
        // A false reply becomes an exception so the retry policy treats it as a failure and tries
        // again.
        if (!await _settingsGrpc.ChangeServiceStartType(name, enabled).ConfigureAwait(false))
        {
            throw new BackgroundProcessException($"Could not set start-type for '{name}'");
        }
    }

    private async Task PublishChange(bool enabled)
    {
        await _eventSource
            .Publish(new AllowBackgroundProcessesChanged(enabled), AllowBackgroundProcessesChangedPublishException.FromPipeError, CancellationToken.None)
            .ConfigureAwait(false);
    }
}
