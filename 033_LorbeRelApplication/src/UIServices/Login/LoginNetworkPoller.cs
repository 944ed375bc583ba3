/*
 * Watches for internet access to return after a loss of connectivity and publishes
 * InternetConnectionRestored once the API check succeeds. Start subscribes to network-change
 * events and starts a periodic task that checks immediately, and each network change forces an
 * extra check. Each tick hands the check to the thread pool, where a flag shared between runs
 * makes an overlapping check return early. The first successful check stops the timer,
 * unsubscribes, and publishes the event, so a new Start is needed for any later outage.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.CurrentNetwork;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.Login;

/// <summary>
/// Polls periodically until internet is restored after a loss of connection.
/// Publishes <see cref="InternetConnectionRestored"/> upon internet restoration.
/// </summary>
public class LoginNetworkPoller : ILoginNetworkPoller
{
    private readonly ICurrentNetwork _currentNetwork;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<LoginNetworkPoller> _logger;
    private readonly IPeriodicTask _pollingTimer;
    /// <summary>
    /// Guard shared by checks that run on thread-pool threads, so it is read and written with
    /// Volatile.
    /// </summary>
    private bool _isNetworkCheckRunning;
    /// <summary>
    /// Set after an error is logged, so a run of failures produces one error followed by warnings.
    /// An offline result clears it, and the next failure logs as an error again.
    /// </summary>
    private bool _hasReportedFailure;

    public LoginNetworkPoller(ICurrentNetwork currentNetwork, IEventFacade eventFacade, IPeriodicTaskFactory periodicTaskFactory,
        ILogger<LoginNetworkPoller> logger, IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _currentNetwork = currentNetwork;
        _eventFacade = eventFacade;
        _logger = logger;
        // The interval is read once here, so later changes to LoginNoNetBannerPollingIntervalMs do
        // not affect a poller that already exists.
        _pollingTimer = periodicTaskFactory.Create(TimeSpan.FromMilliseconds(featureConfig.CurrentValue.LoginNoNetBannerPollingIntervalMs));
    }

    public void Start()
    {
        if (_pollingTimer.IsRunning)
        {
            _logger.LogInformation("Polling already running — skipped start.");
            return;
        }

        _logger.LogInformation("Starting polling for internet availability.");

        _currentNetwork.NetworkChanged += HandleNetworkChanged;
        _pollingTimer.Start(PeriodicCheckNetworkConnection, startImmediately: true);
    }

    public void Stop()
    {
        if (!_pollingTimer.IsRunning)
        {
            return;
        }

        _logger.LogInformation("Stopping polling for internet availability.");

        StopPolling();
    }

    private void StopPolling()
    {
        _pollingTimer.Stop();
        _currentNetwork.NetworkChanged -= HandleNetworkChanged;
    }

    /// <summary>
    /// Network events that arrive after polling has stopped are ignored.
    /// </summary>
    private void HandleNetworkChanged(object sender, LorbeRel.Core.Models.CurrentNetwork.NetworkChangedEventArgs e)
    {
        if (!_pollingTimer.IsRunning)
        {
            return;
        }

        _logger.LogDebug("Network change event fired, retrying internet check.");
        _pollingTimer.RunNow();
    }

    private Task PeriodicCheckNetworkConnection(CancellationToken ct)
    {
        // The check is started but not awaited, so this callback returns at once; the running
        // flag, not the timer, keeps checks from overlapping.
        _ = Task.Run(() => CheckNetworkConnection(ct), ct);
        return Task.CompletedTask;
    }

    private async Task CheckNetworkConnection(CancellationToken ct)
    {
        Stopwatch? st = null;
        try
        {
            if (Volatile.Read(ref _isNetworkCheckRunning))
            {
                _logger.LogDebug("Internet check is still running from previous polling interval, returning.");
                return;
            }

            Volatile.Write(ref _isNetworkCheckRunning, true);

            st = Stopwatch.StartNew();

            var isOnline = await _currentNetwork.IsMelranexApiAvailable(ct);
            if (!isOnline)
            {
                _hasReportedFailure = false;
                return;
            }

            // The IsRunning check keeps a Stop made during the API call from leading to a publish.
            // Polling stops before the event is published, so no further ticks start while the
            // event is handled.
            if (_pollingTimer.IsRunning)
            {
                StopPolling();
                await _eventFacade.PublishAsync(new InternetConnectionRestored(), ct).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException opEx)
        {
            _logger.LogDebug("Internet check cancelled: {Message}", opEx.Message);
        }
        catch (Exception ex)
        {
            if (!_hasReportedFailure)
            {
                _logger.LogError("Failed to check internet connection: {Exception}", ex);
                _hasReportedFailure = true;
            }
            else
            {
                _logger.LogWarning("Repeated failure to check internet connection: {Message}", ex.Message);
            }
        }
        finally
        {
            Volatile.Write(ref _isNetworkCheckRunning, false);
            _logger.LogInformation("Polling interval complete: {ms} ms", st?.ElapsedMilliseconds ?? 0);
        }
    }
}
