/*
 * Kinds of background thread; AnalyticsThread aliases Analytics, value 2.
 */
namespace LorbeRel.Core.Contracts.Models.Parallel;

public enum BackgroundThreadType
{
    Worker,

    MessageQueue,

    Analytics,

    Startup,

    LongRunning,

    AnalyticsThread = Analytics,
}
