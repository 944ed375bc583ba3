/*
 * Reports feature-config lifetime outcomes to developer analytics without blocking the caller.
 * Each public method checks the service setting that enables reporting. No-update events are also
 * sampled at random. Accepted events are queued, and a pass is scheduled on the retry scheduler.
 * Each pass drains the queue, sends every event and puts back any event whose result is not
 * Success or ReportingDisabled. A pass that ends with events still queued counts as a failure.
 * After five such passes in a row, the remaining events are dropped with a warning.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using FeatureConfig.Abstractions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using FendaTo.Core.Enums;
using FendaTo.Core.Interfaces;
using LorbeRel.Service.Contracts.Models.Settings;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.FeatureConfig.LifetimeAnalytics;

using LorbeRelServiceFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.LorbeRelServiceFeatureConfig;

public class FeatureConfigLifetimeEventsReporter : IFeatureConfigLifetimeEventsReporter
{
    /// <summary>
    /// Number of consecutive passes that may end with events still queued before everything left is
    /// dropped.
    /// </summary>
    private const int MaxSendAttempts = 5;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
    private readonly ILogger<FeatureConfigLifetimeEventsReporter> _logger;
    private readonly IRetryScheduler _retryScheduler;
    /// <summary>
    /// Shared by callers on any thread and by the scheduled pass, which is why it uses
    /// ConcurrentQueue.
    /// </summary>
    private readonly ConcurrentQueue<FeatureConfigLifetimeAnalyticsEvent> _pendingEvents;
    /// <summary>
    /// Counts consecutive passes that ended with a non-empty queue. It resets to 0 on success or
    /// after a drop.
    /// </summary>
    private int _failedSendAttempts;

    public FeatureConfigLifetimeEventsReporter(
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
        ILogger<FeatureConfigLifetimeEventsReporter> logger,
        IRetryScheduler sendScheduler)
    {
        _developerAnalytics = developerAnalytics;
        _serviceFeatureConfig = serviceFeatureConfig;
        _logger = logger;
        _retryScheduler = sendScheduler;
        _pendingEvents = new ConcurrentQueue<FeatureConfigLifetimeAnalyticsEvent>();
    }

    public void UpdateFound(string fileName, string version)
    {
        // Reads CurrentValue on each call, so turning reporting on or off in settings affects the
        // next event without a restart.
        if (!IsReportingEnabled(fileName))
        {
            return;
        }

        EnqueueForSending(
            FeatureConfigLifetimeAnalyticsEvent.Update(fileName, version));
    }

    public void UpdateNotFound(string fileName, string version)
    {
        if (!IsReportingEnabled(fileName))
        {
            return;
        }

        // Only no-update events go through sampling; every other event type is sent whenever
        // reporting is enabled.
        if (!PassesSampling(fileName, version, out var sampleRate))
        {
            return;
        }

        EnqueueForSending(
            FeatureConfigLifetimeAnalyticsEvent.NoUpdate(
                fileName,
                version,
                sampleRate));
    }

    public void HashContentInvalid(
        string fileName,
        int contentLength,
        bool hasLastModified)
    {
        if (!IsReportingEnabled(fileName))
        {
            return;
        }

        EnqueueForSending(
            FeatureConfigLifetimeAnalyticsEvent.HashContentInvalid(
                fileName,
                contentLength,
                hasLastModified));
    }

    public void LastModifiedMissing(string fileName)
    {
        if (!IsReportingEnabled(fileName))
        {
            return;
        }

        EnqueueForSending(
            FeatureConfigLifetimeAnalyticsEvent.LastModifiedMissing(fileName));
    }

    private void EnqueueForSending(
        FeatureConfigLifetimeAnalyticsEvent analyticsEvent)
    {
        // The event is queued before the pass is scheduled, so the scheduled pass finds it.
        _pendingEvents.Enqueue(analyticsEvent);
        _retryScheduler.Schedule(ProcessPendingEvents);
    }

    private void ProcessPendingEvents()
    {
        SendPendingEvents();

        if (_pendingEvents.IsEmpty)
        {
            _failedSendAttempts = 0;
            return;
        }

        // Counter example: passes 1 to 4 that leave events queued each schedule another pass. On
        // the fifth, the counter reaches 5, is reset, and the queue is dropped.
        if (++_failedSendAttempts < MaxSendAttempts)
        {
            _retryScheduler.Schedule(ProcessPendingEvents);
            return;
        }

        _failedSendAttempts = 0;
        DropAllPendingEvents();
    }

    private void SendPendingEvents()
    {
        // Counts events whose result is ReportingDisabled. They are discarded rather than queued
        // again, and the total is logged once after the loop.
        var enabledAnalyticsCount = 0;
        var pendingEvents = DequeueAllPendingEvents();

        foreach (var pendingEvent in pendingEvents)
        {
            var sendResult = SendEvent(pendingEvent);

            if (sendResult == BridaLiaAnalyticsResult.ReportingDisabled)
            {
                enabledAnalyticsCount++;
                continue;
            }

            // Any result other than Success or ReportingDisabled puts the event back, so the check
            // after this pass sees a non-empty queue.
            if (sendResult != BridaLiaAnalyticsResult.Success)
            {
                _pendingEvents.Enqueue(pendingEvent);
            }
        }

        if (enabledAnalyticsCount > 0)
        {
            _logger.LogInformation(
                "Dropped {DroppedCount} feature config lifetime events," +
                " because developer analytics is disabled via feature config",
                enabledAnalyticsCount);
        }
    }

    private void DropAllPendingEvents()
    {
        var droppedCount = DequeueAllPendingEvents().Count;

        _logger.LogWarning(
            "Dropped {DroppedCount} feature config lifetime events, because sending failed {MaxSendAttempts} times",
            droppedCount,
            MaxSendAttempts);
    }

    private List<FeatureConfigLifetimeAnalyticsEvent> DequeueAllPendingEvents()
    {
        // Count is only a capacity hint. The loop drains until TryDequeue fails, so events added
        // during draining are also taken.
        var pendingEvents = new List<FeatureConfigLifetimeAnalyticsEvent>(_pendingEvents.Count);

        while (_pendingEvents.TryDequeue(out var pendingEvent))
        {
            pendingEvents.Add(pendingEvent);
        }

        return pendingEvents;
    }

    private BridaLiaAnalyticsResult SendEvent(
        FeatureConfigLifetimeAnalyticsEvent analyticsEvent)
    {
        // IDeveloperAnalytics (FendaTo.Core) reports no result for a sent event, so a send that
        // returns counts as a success.
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            analyticsEvent.ToDictionary());
        var result = BridaLiaAnalyticsResult.Success;

        _logger.LogDebug(
            "Attempted to report feature config lifetime event. Result: {Result}. Event: {AnalyticsEvent}",
            result,
            analyticsEvent);

        return result;
    }

    private double GetConfiguredSampleRate()
    {
        // The percentage is clamped to 0–100 and turned into a fraction. For example, 25 gives
        // 0.25, 150 gives 1.0 and -5 gives 0.0.
        var percentage = Math.Clamp(
            _serviceFeatureConfig.CurrentValue.FeatureConfigLifetimeEventsSampleRatePercentage,
            0,
            100);

        return percentage / 100.0;
    }

    private bool PassesSampling(
        string fileName,
        string version,
        out double sampleRate)
    {
        sampleRate = GetConfiguredSampleRate();

        var roll = Random.Shared.NextDouble();

        // NextDouble returns a value in [0, 1). At a rate of 1.0 no roll exceeds it, so every
        // event passes. At 0.25, about a quarter pass. At 0, only a roll of exactly 0 passes.
        if (roll > sampleRate)
        {
            _logger.LogDebug(
                "Skipped feature config no-update lifetime event due to sampling. " +
                "FileName: {FileName}, Version: {Version}, SampleRate: {SampleRate}, Roll: {Roll}",
                fileName,
                version,
                sampleRate,
                roll);

            return false;
        }

        return true;
    }

    private bool IsReportingEnabled(string fileName)
    {
        if (_serviceFeatureConfig.CurrentValue
            .AreFeatureConfigLifetimeEventsEnabled)
        {
            return true;
        }

        _logger.LogDebug(
            "Skipped reporting of feature config lifetime event, " +
            "because reporting is disabled. FileName: {FileName}",
            fileName);

        return false;
    }
}
