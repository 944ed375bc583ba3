/*
 * Runs an asynchronous callback once, after a delay, on a WPF DispatcherTimer. Delay stores the
 * callback and its argument and starts the timer, and the tick handler stops the timer before
 * running the callback. Calling Delay again before the tick replaces the pending callback, so only
 * the latest request runs. Execute runs the stored callback at once, and an AsyncLock keeps runs
 * from overlapping.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Extensions
{
    public class DispatcherTimerDelayedTask : IDelayedTask, IDisposable
    {
        private readonly DispatcherTimer _timer;
        private Func<EventArgs, Task> _action;
        private EventArgs _eventArgs;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly AsyncLock _lock = new AsyncLock();

        public DispatcherTimerDelayedTask(TimeSpan delay)
        {
            _timer = new DispatcherTimer { Interval = delay };
        }

        /// <summary>
        /// With a zero interval the callback waits for the next timer tick on the dispatcher rather
        /// than running inside Delay.
        /// </summary>
        public DispatcherTimerDelayedTask() : this(TimeSpan.Zero) { }

        public void Delay(Func<Task> task)
        {
            Delay(async _ => await task(), null);
        }
        
        public void Delay(Func<EventArgs, Task> task, EventArgs eventArgs = null)
        {
            _eventArgs = eventArgs;
            // Removing the handler before adding it keeps exactly one ExecuteTask handler attached
            // however often Delay is called, so one tick runs the callback once.
            _timer.Tick -= ExecuteTask;
            _timer.Tick += ExecuteTask;
            _action = task;
            _timer.Start();
        }

        public void Abort()
        {
            _timer.Stop();
        }

        public void SetInterval(TimeSpan interval)
        {
            _timer.Interval = interval;
        }

        public void Execute(EventArgs eventArgs)
        {
            _eventArgs = eventArgs;
            // Runs the stored callback immediately, which requires an earlier Delay to have set
            // _action. ExecuteTask also stops the timer, so a pending tick will not run it a
            // second time.
            ExecuteTask(this, eventArgs);
        }

        public bool Running()
        {
            return _timer.IsEnabled;
        }

        private async void ExecuteTask(object? sender, EventArgs? e)
        {
            // Stopping first makes the timer one-shot: it does not tick again until Delay starts
            // it.
            _timer.Stop();
            LogTarget(_action);
            // Runs are serialised: a run started by Execute or a new Delay while an earlier
            // callback is still awaited waits for that callback to finish.
            using (await _lock.LockAsync())
            {
                await _action.Invoke(_eventArgs);
            }
        }

        private void LogTarget(Delegate del)
        {
            // Uses the delegate's target type for instance methods and lambdas, and falls back to
            // the declaring type for static methods, whose Target is null.
            var typeName = del.Target?.GetType().Name ?? del.Method.DeclaringType?.Name;
            var typeMethod = del.Method.Name;
            _log.Info("Executing delayed task " + typeName + ":" + typeMethod);
        }

        public void Dispose()
        {
            // Detaching the handler after stopping means no later tick can invoke the stored
            // callback.
            _timer.Stop();
            _timer.Tick -= ExecuteTask;
        }
    }
}
