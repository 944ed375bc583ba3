/*
 * Contract for a disposable delayed runner: Delay schedules an async callback, SetInterval sets
 * the wait, and Abort cancels it.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.DelayedTasks
{
    public interface IDelayedTask : IDisposable
    {
        void Delay(Func<Task> task);
        void Delay(Func<EventArgs, Task> task, EventArgs eventArgs = null);
        void Abort();
        void SetInterval(TimeSpan interval);
        bool Running();
    }
}
