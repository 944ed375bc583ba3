/*
 * Repeats an asynchronous callback on every tick of a WPF DispatcherTimer until it is stopped.
 * Each Start overload reduces its callback to a parameterless Func<Task> and stores it, and the
 * tick handler runs the stored callback under an AsyncLock, so slow runs queue instead of
 * overlapping. RunNow and ResetTask reuse the stored callback, so Start must be called before
 * them.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.PeriodicTasks;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Extensions
{
    public class DispatcherTimerPeriodicTask : IPeriodicTask, IDisposable
    {
        private readonly DispatcherTimer _timer;
        private Func<Task> _action;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly AsyncLock _lock = new AsyncLock();

        public DispatcherTimerPeriodicTask(TimeSpan interval)
        {
            _timer = new DispatcherTimer { Interval = interval };
            InitialInterval = interval;
        }

        public bool IsRunning => _timer.IsEnabled;

        /// <summary>
        /// Interval given to the constructor, which Reset restores after SetInterval or
        /// ResetTimerInterval has changed the timer.
        /// </summary>
        public TimeSpan InitialInterval { get; }

        /// <summary>
        /// The callback always receives CancellationToken.None, so it cannot be cancelled through
        /// that token.
        /// </summary>
        public void Start(Func<CancellationToken, Task> action, bool startImmediately = false) =>
            Start(() => action(CancellationToken.None), startImmediately);

        public void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false) =>
            Start(() => action(new PeriodicTaskTriggeredEventArgs(), CancellationToken.None), startImmediately);

        /// <summary>
        /// Stops the timer and restores the initial interval but keeps the stored callback. The
        /// timer ticks again only after Start, RunNow or ResetTask.
        /// </summary>
        public void Reset()
        {
            _timer.Stop();
            _timer.Interval = InitialInterval;
        }

        public void RunNow()
        {
            // Restarts the timer with the stored callback and then runs that callback once
            // immediately, without waiting for a tick.
            Start(_action);
            ExecuteAsyncTask(this, EventArgs.Empty);
        }

        public void SetInterval(TimeSpan interval)
        {
            _timer.Interval = interval;
        }

        public void ResetTask()
        {
            // Stopping and then starting restarts the countdown from a full interval while keeping
            // the same callback.
            _timer.Stop();
            Start(_action);
        }

        public void Start(Func<Task> action, bool startImmediately = true)
        {
            // Detaching before attaching keeps a single tick handler, so repeated Start calls
            // never make one tick run the callback twice.
            _timer.Tick -= ExecuteAsyncTask;
            _timer.Tick += ExecuteAsyncTask;
            _action = action;
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        protected void ResetTimerInterval(TimeSpan interval)
        {
            _timer.Interval = interval;
        }

        private async void ExecuteAsyncTask(object? sender, EventArgs? e)
        {
            LogTarget(_action);
            using (await _lock.LockAsync())
            {
                await _action.Invoke();
            }
        }

        private void LogTarget(Delegate del)
        {
            // Only timers with an interval of ten minutes or more are logged. For example, a
            // 30-minute task logs each run, while a 5-second task logs nothing.
            if (_timer.Interval >= TimeSpan.FromMinutes(10))
            {
                var typeName = del.Target?.GetType().Name ?? del.Method.DeclaringType?.Name;
                var typeMethod = del.Method.Name;
                _log.Info("Executing periodic task " + typeName + ":" + typeMethod);
            }
        }

        public void Dispose()
        {
            // Stops the timer without detaching the tick handler or clearing the stored callback.
            _timer.Stop();
        }
    }
}
