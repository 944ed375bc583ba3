/*
 * Runs every top-level handler chain in order, with source Startup when Execute is called and
 * Logout when a UserUnauthenthicated notification arrives. Each run cancels the token of the run
 * before it, so a newer run supersedes an older one at the older run's next cancellation check.
 * Cancellation and any other exception end the run with a log entry and are not rethrown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.Shell.Startup.Internal;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Shell.Startup;

internal class StartupViewProcessor : IStartupViewProcessor,
    IUiEventHandler<UserUnauthenthicated>,
    INotificationHandler<UserUnauthenthicated>,
    IDisposable
{
    private readonly ILogger<StartupViewProcessor> _log;
    private readonly IHandlerProvider _handlerProvider;

    private CancellationTokenSource _currentProcess;

    public StartupViewProcessor(IHandlerProvider handlerProvider, ILogger<StartupViewProcessor> log)
    {
        _log = log;
        _handlerProvider = handlerProvider;
    }

    public Task Execute() => ExecuteInternal(ExecutionSource.Startup);

    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
    {
        // Started without awaiting, so Handle returns at once and the logout run continues in the
        // background.
        ExecuteInternal(ExecutionSource.Logout).SafeIgnore();
        return Task.CompletedTask;
    }

    private async Task ExecuteInternal(ExecutionSource source)
    {
        try
        {
            _log.LogInformation("Starting processing of startup view handlers from source {Source}", source);
            var token = CancelCurrentAndGetNewCancellationToken();
            foreach (var handler in _handlerProvider.Handlers)
            {
                token.ThrowIfCancellationRequested();
                await handler.Execute(source, token);
            }

            _log.LogInformation($"Finishing up view process {source}");
        }
        catch (OperationCanceledException)
        {
            _log.LogWarning("Cancelled current process");
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to execute {StartupViewProcessor}", nameof(StartupViewProcessor));
        }
    }

    /// <summary>
    /// Cancel comes before Dispose, so the earlier run's token is already marked cancelled, and
    /// that run sees it at its next check between chains or nodes.
    /// </summary>
    private CancellationToken CancelCurrentAndGetNewCancellationToken()
    {
        _currentProcess?.Cancel();
        _currentProcess?.Dispose();
        _currentProcess = new CancellationTokenSource();
        return _currentProcess.Token;
    }

    public void Dispose()
    {
        _currentProcess?.Dispose();
    }
}
