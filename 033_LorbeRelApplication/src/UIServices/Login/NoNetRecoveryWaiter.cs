/*
 * Lets the login startup flow pause until the internet connection returns, within a configured
 * number of minutes. WaitForRecovery registers a wait under a fixed id, starts the network poller
 * and awaits the wait. The InternetConnectionRestored handler releases that id, ending the wait
 * with success. The timeout or Cancel ends it with false. _waitCts is shared between these paths:
 * it is non-null only while a wait runs, and both Cancel and Handle do nothing when it is null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Application.ViewModels.Login;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Login;

public class NoNetRecoveryWaiter : INoNetRecoveryWaiter,
    IEventHandler<InternetConnectionRestored>
{
    private readonly IHandlerCompletionWaiter _completionWaiter;
    private readonly ILoginNetworkPoller _networkPoller;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LoginFeatureConfig> _featureConfig;
    private readonly ILogger _logger;

    // Set for the duration of an in-progress wait and read from other threads
    private CancellationTokenSource? _waitCts;

    /// <summary>
    /// Static, so every instance in the process waits on and releases the same id.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();

    public NoNetRecoveryWaiter(
        IHandlerCompletionWaiter completionWaiter,
        ILoginNetworkPoller networkPoller,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LoginFeatureConfig> featureConfig,
        ILogger<NoNetRecoveryWaiter> logger)
    {
        _completionWaiter = completionWaiter;
        _networkPoller = networkPoller;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    /// <summary>
    /// A timeout of zero or less disables the wait and returns false at once without starting the
    /// poller.
    /// </summary>
    public async Task<bool> WaitForRecovery(CancellationToken ct)
    {
        if (_featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins <= 0)
        {
            _logger.LogWarning(
                "No-net recovery timeout is {Minutes} min, not waiting for the connection.",
                _featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins);
            return false;
        }

        using var waitCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // The linked source ends the wait on the caller's cancellation, on the timeout (for
        // example, a setting of 3 cancels after three minutes), or on Cancel.
        waitCts.CancelAfter(TimeSpan.FromMinutes(_featureConfig.CurrentValue.NoNetRecoveryTimeoutInMins));
        _waitCts = waitCts;

        // The wait is created before the poller starts. It completes when Handle calls Release
        // with the same id.
        var waitTask = _completionWaiter.Wait(_waitId, waitCts.Token);

        var isRecovered = false;
        try
        {
            _networkPoller.Start();

            await waitTask.ConfigureAwait(false);

            _logger.LogInformation("Internet connection restored, resuming the startup flow.");
            isRecovered = true;
            return true;
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            _logger.LogInformation("Stopped waiting for the internet connection without recovering it.");
            return false;
        }
        finally
        {
            _waitCts = null;

            // The poller is stopped on timeout, cancellation or error. After a successful recovery
            // it keeps running.
            if (!isRecovered)
            {
                _networkPoller.Stop();
            }
        }
    }

    /// <summary>
    /// Copies the field first, so the later null check and the Cancel call work on the same
    /// instance even if the wait clears _waitCts meanwhile.
    /// </summary>
    public void Cancel()
    {
        var waitCts = _waitCts;
        if (waitCts is null)
        {
            return;
        }

        _logger.LogInformation("Cancelling the wait for the internet connection.");
        try
        {
            waitCts.Cancel();
        }
        catch (ObjectDisposedException)
        {
            // The wait has finished and disposed the CTS right between the null check and the
            // Cancel call
        }
    }

    public Task Handle(InternetConnectionRestored notification, CancellationToken cancellationToken)
    {
        // Late events, after the recovery wait has finished, need nothing
        if (_waitCts is null)
        {
            return Task.CompletedTask;
        }

        _developerAnalytics.SendDeveloperAnalyticsEvent(
            "no_net_recovery_network_restored", LogLevel.Information);
        _completionWaiter.Release(_waitId);

        return Task.CompletedTask;
    }
}
