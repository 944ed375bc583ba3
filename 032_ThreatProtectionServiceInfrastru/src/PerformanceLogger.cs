/*
 * Times synchronous calls with a Stopwatch. When the web monitoring performance flag is on, it
 * sends the elapsed milliseconds to developer analytics as an information-level event.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using FendaTo.Core.Interfaces;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure;

public class PerformanceLogger : IPerformanceLogger
{
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;

    public PerformanceLogger(IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// If action throws, the exception propagates and no measurement is sent.
    /// </summary>
    public void LogExecutionTime(Action action, string methodName)
    {
        var stopwatch = Stopwatch.StartNew();
        action();
        stopwatch.Stop();
        
        LogMeasurementInfo(methodName, stopwatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Returns func's result unchanged after logging; the timing covers only the func call itself.
    /// </summary>
    public T? LogExecutionTime<T>(Func<T> func, string methodName)
    {
        var stopwatch = Stopwatch.StartNew();
        var result = func();
        stopwatch.Stop();
        
        LogMeasurementInfo(methodName, stopwatch.ElapsedMilliseconds);
        
        return result;
    }
    
    private void LogMeasurementInfo(string methodName, long elapsedMilliseconds)
    {
        // CurrentValue is read on each call, so toggling the flag in configuration takes effect
        // without recreating the logger. Example message: "Performance_measurements: Method name
        // Scan. Execution time 42 ms".
        if (_featureConfig.CurrentValue.IsWebMonitoringPerformanceMeasurementEnabled)
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent($"{PerformanceMeasurements}Method name {methodName}. Execution time {elapsedMilliseconds} ms", LogLevel.Information);    
        }
    }
    
    private const string PerformanceMeasurements = "Performance_measurements: ";
}
