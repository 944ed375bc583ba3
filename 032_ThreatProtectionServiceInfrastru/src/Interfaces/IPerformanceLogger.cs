/*
 * Contract for running an action or function while timing and reporting its duration.
 */
using System;

namespace ThreatProtectionService.Infrastructure.Interfaces;

public interface IPerformanceLogger
{
    void LogExecutionTime(Action action, string methodName);
    T? LogExecutionTime<T>(Func<T> func, string methodName);
}
