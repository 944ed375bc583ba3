/*
 * Sends the service-quality heartbeat in two stages. A one-off wait of the provider's first delay
 * is followed by a single heartbeat, and then the provider's periodic task takes over by calling
 * SendHeartbeat. A lock guards the pending token source and the hand-over to the periodic task.
 * Stop can therefore cancel either stage, and Start does nothing while either one is pending or
 * running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FendaTo.BridaLia.Interfaces;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Sends the service-quality heartbeat on the provider's periodic task: the first one after the
/// provider's first delay, then once per heartbeat interval (the period reported, in seconds).
/// </summary>
public class AnalyticsHeartbeatRunner : IAnalyticsHeartbeatRunner
{
    private readonly IHeartbeatTaskProvider _heartbeatTaskProvider;
    private readonly IBridaLiaServiceQualityEvents _serviceQualityEvents;
    private readonly ILogger<AnalyticsHeartbeatRunner> _logger;
    private readonly object _lock = new();
    /// <summary>
    /// Set by Start and cleared only by Stop; it stays set after the periodic task has taken over,
    /// which keeps a later Start from running twice.
    /// </summary>
    private CancellationTokenSource? _firstHeartbeat;

    public AnalyticsHeartbeatRunner(
        IHeartbeatTaskProvider heartbeatTaskProvider,
        IBridaLiaServiceQualityEvents serviceQualityEvents,
        ILogger<AnalyticsHeartbeatRunner> logger)
    {
        _heartbeatTaskProvider = heartbeatTaskProvider;
        _serviceQualityEvents = serviceQualityEvents;
        _logger = logger;
    }

    public void RestartHeartbeatPeriodicTask()
    {
        StopHeartbeatPeriodicTask();
        StartHeartbeatPeriodicTask();
    }

    public void StopHeartbeatPeriodicTask()
    {
        lock (_lock)
        {
            _firstHeartbeat?.Cancel();
            _firstHeartbeat?.Dispose();
            _firstHeartbeat = null;
            // The periodic task is stopped even when only the first-delay stage was pending.
            _heartbeatTaskProvider.GetPeriodicTask().Stop();
        }
    }

    public void StartHeartbeatPeriodicTask()
    {
        lock (_lock)
        {
            var periodicTask = _heartbeatTaskProvider.GetPeriodicTask();
            if (periodicTask.IsRunning || _firstHeartbeat != null)
            {
                return;
            }

            var firstHeartbeat = new CancellationTokenSource();
            _firstHeartbeat = firstHeartbeat;
            // Not awaited; StartAfterFirstDelay catches its own exceptions, so the discarded task
            // does not fault unobserved.
            _ = StartAfterFirstDelay(firstHeartbeat.Token);
        }
    }

    public Task SendHeartbeat(CancellationToken ct)
    {
        ct.ThrowIfCancellationRequested();
        // The interval is cut to whole seconds, e.g. an interval of 90.7 s reports a period of 90.
        var period = (int)_heartbeatTaskProvider.GetHeartbeatInterval().TotalSeconds;
        var result = _serviceQualityEvents.HeartBeat(period);
        _logger.LogDebug("Analytics heartbeat sent: {Result}", result);
        return Task.CompletedTask;
    }

    private async Task StartAfterFirstDelay(CancellationToken ct)
    {
        try
        {
            await Task.Delay(_heartbeatTaskProvider.GetFirstHeartbeatDelay(), ct).ConfigureAwait(false);
            await SendHeartbeat(ct).ConfigureAwait(false);
            lock (_lock)
            {
                // Checked under the lock, so a Stop that ran during the delay or the first send
                // cannot be followed by the periodic task starting.
                if (ct.IsCancellationRequested)
                {
                    return;
                }

                _heartbeatTaskProvider.GetPeriodicTask().Start(SendHeartbeat);
            }
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to start the analytics heartbeat");
        }
    }
}
