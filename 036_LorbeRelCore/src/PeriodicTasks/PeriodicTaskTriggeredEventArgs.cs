/*
 * Records why a periodic run fired: a manual trigger, the immediate run at start, or a timer tick
 * carrying passed-through args.
 */
namespace LorbeRel.Core.PeriodicTasks;

public sealed class PeriodicTaskTriggeredEventArgs : EventArgs
{
    public bool IsTriggeredManually { get; }
    public bool IsInstantRun { get; }
    public EventArgs InnerEventArgs { get; }

    /// <summary>
    /// A plain timer tick: neither manual nor instant, with EventArgs.Empty as the inner args.
    /// </summary>
    public PeriodicTaskTriggeredEventArgs()
        : this(isTriggeredManually: false, isInstantRun: false, EventArgs.Empty)
    {
    }

    public PeriodicTaskTriggeredEventArgs(bool isTriggeredManually, bool isInstantRun)
        : this(isTriggeredManually, isInstantRun, EventArgs.Empty)
    {
    }

    public PeriodicTaskTriggeredEventArgs(bool isTriggeredManually, bool isInstantRun, EventArgs innerEventArgs)
    {
        IsTriggeredManually = isTriggeredManually;
        IsInstantRun = isInstantRun;
        InnerEventArgs = innerEventArgs;
    }
}
