/*
 * Extends IPeriodicTask with a flag-driven switch between two intervals: true picks the short one.
 */
namespace LorbeRel.Core.PeriodicTasks
{
    public interface IDoubleIntervalPeriodicTask : IPeriodicTask
    {
        void SwitchInterval(bool toShortInterval);
    }
}
