using System;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// One analytics context source that failed, named by SourceName, with what it threw.
/// </summary>
public class AnalyticsContextException : Exception
{
    public AnalyticsContextException(string sourceName, Exception innerException)
        : base($"Analytics context source {sourceName} failed", innerException)
    {
        SourceName = sourceName;
    }

    public string SourceName { get; }
}
