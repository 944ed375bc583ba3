/*
 * Measures elapsed time and can be reset or restarted, like a stopwatch.
 */
using System;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Helpers
{
    public interface IStopwatch
    {
        TimeSpan Elapsed { get; }

        void Reset();

        void Restart();
    }
}
