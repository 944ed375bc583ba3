/*
 * A timer with a settable interval that raises Tick and can be started, stopped and disposed.
 */
using System;

namespace LorbeRel.Core.PeriodicTasks;

public interface ITimer : IDisposable
{
    TimeSpan Interval { get; set; }

    bool IsRunning { get; }

    event EventHandler Tick;

    void Start();

    void Stop();
}
