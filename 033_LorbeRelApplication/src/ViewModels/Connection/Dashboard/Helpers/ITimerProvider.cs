/*
 * Hands out a System.Timers timer set to the given interval.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers
{
    using System;
    using System.Timers;

    public interface ITimerProvider
    {
        Timer GetSystemTimer(TimeSpan interval);
    }
}
