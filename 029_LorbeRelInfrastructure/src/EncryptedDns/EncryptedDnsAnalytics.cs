/*
 * Periodically sends aggregated encrypted DNS statistics as a developer analytics event. After
 * startup, a periodic task calls Flush every 15 minutes. Flush drains the aggregating reporter
 * and, if data came back, adds the event name and the length of the window since the last sent
 * event. An interlocked flag stops overlapping Flush calls from running together, and Dispose
 * stops the periodic task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.MelranexTls.Audit;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.PeriodicTasks;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Infrastructure.EncryptedDns;

public sealed class EncryptedDnsAnalytics : IAfterStartup, IDisposable
{
    private const string EventName = "encrypted_dns";

    private readonly AggregatingEncryptedDnsReporter _reporter;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<EncryptedDnsAnalytics> _logger;
    private IPeriodicTask? _periodicTask;
    /// <summary>
    /// Start of the current reporting window. It is set at construction and moved forward only when
    /// an event is sent, so a flush with nothing drained lengthens the window.
    /// </summary>
    private DateTimeOffset _windowStart;
    /// <summary>
    /// Holds 1 while a flush runs and 0 otherwise; it is changed only through Interlocked and
    /// Volatile.
    /// </summary>
    private int _flushing;

    public EncryptedDnsAnalytics(
        AggregatingEncryptedDnsReporter reporter,
        IPeriodicTaskFactory periodicTaskFactory,
        IDeveloperAnalytics developerAnalytics,
        TimeProvider timeProvider,
        ILogger<EncryptedDnsAnalytics> logger)
    {
        _reporter = reporter;
        _periodicTaskFactory = periodicTaskFactory;
        _developerAnalytics = developerAnalytics;
        _timeProvider = timeProvider;
        _logger = logger;
        _windowStart = timeProvider.GetUtcNow();
    }

    public Task OnAfterStartup()
    {
        _periodicTask = _periodicTaskFactory.Create(FlushInterval());
        _periodicTask.Start(Flush, false);

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _periodicTask?.Dispose();
    }

    private Task Flush(CancellationToken cancellationToken)
    {
        // Exchange sets the flag and returns its old value; 1 means another flush is in progress,
        // so this call returns without draining.
        if (Interlocked.Exchange(ref _flushing, 1) == 1)
        {
            return Task.CompletedTask;
        }

        try
        {
            IReadOnlyDictionary<string, object>? event_ = _reporter.Drain();
            if (event_ != null)
            {
                DateTimeOffset now = _timeProvider.GetUtcNow();
                // Copies the drained values and adds name and window_seconds. The cast truncates,
                // so a window of 900.9 seconds is reported as 900.
                var developerAnalyticsEvent = new Dictionary<string, object>(event_)
                {
                    ["name"] = EventName,
                    ["window_seconds"] = (long)(now - _windowStart).TotalSeconds
                };
                _windowStart = now;
                _developerAnalytics.SendDeveloperAnalyticsEvent(developerAnalyticsEvent, null);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to report encrypted DNS analytics");
        }
        finally
        {
            // Cleared in finally so that a failed drain or send does not block later flushes.
            Volatile.Write(ref _flushing, 0);
        }

        return Task.CompletedTask;
    }

    private static TimeSpan FlushInterval() => TimeSpan.FromMinutes(15);
}
