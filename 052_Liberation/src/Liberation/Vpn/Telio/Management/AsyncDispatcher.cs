/*
 * Runs queued work one item at a time on one background thread and gives each caller a task that
 * ends with the item's result, exception or cancellation. InvokeAsync wraps the work in a job that
 * settles a TaskCompletionSource and adds it to a blocking queue, and ProcessQueueTasks takes jobs
 * in order and blocks on each one. Start must run before work is accepted, and Stop closes the
 * queue, lets the worker drain it and aborts the thread if the timeout passes.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.Telio.Management
{
    public class AsyncDispatcher
    {
        public string Name { get; }
        private readonly TimeSpan _tasksReportInterval = TimeSpan.FromSeconds(1);

        private BlockingCollection<Func<Task>> _taskQueue;
        private Thread _workerThread;
        private bool _isRunning;
        /// <summary>
        /// These counters are bumped from caller threads and the worker, so they are changed and
        /// reset only through Interlocked.
        /// </summary>
        private int _tasksAddedSinceLastReport;
        private int _tasksProcessedSinceLastReport;

        public Action<Exception> OnError { get; set; } = _ => { };
        public Action<string> OnLog { get; set; } = _ => { };

        public AsyncDispatcher() : this(nameof(AsyncDispatcher))
        {
        }

        public AsyncDispatcher(string name) : this(name, false)
        {
        }

        public AsyncDispatcher(string name, bool startImmediately)
        {
            Name = name;
            if (startImmediately)
            {
                Start();
            }
        }

        public void Start()
        {
            if (_isRunning)
            {
                return;
            }

            _isRunning = true;
            _workerThread = new Thread(ProcessQueueTasks)
            {
                IsBackground = true,
                Name = Name
            };

            // A new queue is needed on every start, because Stop marks the old one complete and it
            // then refuses additions. It is assigned before the thread starts because the worker
            // reads it at once.
            _taskQueue = new BlockingCollection<Func<Task>>();
            _workerThread.Start();
            StartPeriodicLogging();
        }

        public void Stop()
        {
            Stop(Timeout.InfiniteTimeSpan);
        }

        public void Stop(TimeSpan timeout)
        {
            if (!_isRunning)
            {
                return;
            }

            // After CompleteAdding the worker still takes the jobs that are left, and its TryTake
            // returns false once the queue is empty, which ends the loop so that Join can return.
            _taskQueue.CompleteAdding();
            if (_workerThread?.Join(timeout) == false)
            {
                _workerThread.Abort();
                _isRunning = false;
                // Jobs still queued after the abort complete their tasks as canceled without running.
                while (_taskQueue.TryTake(out var pending))
                {
                    pending();
                }
            }
            _isRunning = false;
        }

        public Task InvokeAsync(Action task)
        {
            // The action becomes a value-returning job, so the task returned here completes once
            // the action has run on the worker.
            return InvokeAsync<Task>(() =>
            {
                task.Invoke();
                return Task.CompletedTask;
            });
        }

        public Task<T> InvokeAsync<T>(Func<T> task)
        {
            // The delegate is called inside the queued job, so it runs on the worker thread and
            // not on the caller's.
            return InvokeAsync(() => Task.FromResult(task.Invoke()));
        }

        public Task<T> InvokeAsync<T>(Func<Task<T>> task)
        {
            // Refused work fails the returned task with InvalidOperationException instead of
            // throwing, so callers see the error when they await it.
            if (!_isRunning || _taskQueue?.IsAddingCompleted == true)
            {
                const string message = "Dispatcher is stopped. Task discarded.";
                OnLog(message);
                return Task.FromException<T>(new InvalidOperationException(message));
            }

            Interlocked.Increment(ref _tasksAddedSinceLastReport);

            var tcs = new TaskCompletionSource<T>();
            _taskQueue?.Add(async () =>
            {
                try
                {
                    // The flag is checked when the job runs, not when it was queued, so a job
                    // reached after Stop has cleared it is canceled.
                    if (!_isRunning)
                    {
                        tcs.TrySetCanceled();
                        return;
                    }

                    var result = await task();
                    tcs.SetResult(result);
                }
                catch (ThreadAbortException)
                {
                    tcs.TrySetCanceled();
                    OnLog("Dispatcher is stopped. Task can't be invoked anymore.");
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
                finally
                {
                    Interlocked.Increment(ref _tasksProcessedSinceLastReport);
                }
            });

            return tcs.Task;
        }

        private void ProcessQueueTasks()
        {
            while (_isRunning || !_taskQueue.IsCompleted)
            {
                if (!_taskQueue.TryTake(out var task, Timeout.InfiniteTimeSpan))
                {
                    break;
                }

                try
                {
                    // Blocking here means the next job starts only after this one has finished,
                    // including any awaits inside it, so jobs complete in queue order.
                    task().Wait();
                }
                catch (Exception e)
                {
                    OnError(e);
                }
            }
        }

        private void StartPeriodicLogging()
        {
            Task.Run(async () =>
            {
                while (_isRunning)
                {
                    int added = Interlocked.Exchange(ref _tasksAddedSinceLastReport, 0);
                    int processed = Interlocked.Exchange(ref _tasksProcessedSinceLastReport, 0);
                    int queueCount = _taskQueue?.Count ?? 0;

                    // Quiet intervals are skipped: for example 3 added, 2 processed and 1 still
                    // queued logs one line, while 0, 0 and 0 logs nothing.
                    if (added != 0 || processed != 0 || queueCount != 0)
                    {
                        OnLog?.Invoke($"[{Name}]. Tasks added: {added}, processed: {processed}, currently in queue: {queueCount}");
                    }

                    await Task.Delay(_tasksReportInterval);
                }
            });
        }
    }
}
