namespace LorbeRel.Core.Contracts.Models.Parallel;

/// <summary>
/// Kinds of background thread that ITaskFactory can target.
/// </summary>
public enum BackgroundThreadType
{
    Worker,

    MessageQueue,

    AnalyticsThread,

    Startup,

    LongRunning,
}
