/*
 * Creates a new System.Timers.Timer with the given interval on each call; it starts disabled and
 * is not kept here, so the caller starts and disposes it.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers
{
    public class TimerProvider : ITimerProvider
    {
        public Timer GetSystemTimer(TimeSpan interval)
        {
            return new Timer(interval);
        }
    }
}
