/*
 * Base class for timer-driven jobs: a timer tick or RunNow calls RunTask, which runs
 * BeforeExecute, Execute and AfterExecute through the ITaskFactory on a worker thread. An
 * AsyncLock makes runs wait for each other instead of overlapping, and cancelling the stopping
 * token stops the timer and ends any wait for that lock. Failures and cancellations are logged,
 * never rethrown. Subclasses supply Execute and the Start, Stop, SetInterval and Reset behaviour,
 * and start and progress messages are logged only for intervals of ten minutes or more.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using LorbeRel.Core.Contracts.Models.Parallel;

namespace LorbeRel.Core.PeriodicTasks;

public abstract class BasePeriodicTask : IPeriodicTask, IDisposable
{
    /// <summary>
    /// A task with a 5-minute interval writes no start or finish debug messages, while a 10-minute
    /// one does.
    /// </summary>
    private static readonly TimeSpan _minimumTaskIntervalForLogging = TimeSpan.FromMinutes(10);

    private readonly ITaskFactory _taskFactory;
    private readonly bool _oneTimeUse;
    protected readonly ITimer Timer;
    private readonly ILogger _logger;
    private readonly AsyncLock _lock = new AsyncLock();
    protected readonly CancellationToken _stoppingToken;

    protected BasePeriodicTask(TimeSpan interval, ITaskFactory taskFactory, ILogger logger,
        CancellationToken stoppingToken, bool oneTimeUse = false) :
        this(interval, taskFactory, new RegularTimerWrapper(), logger, stoppingToken, oneTimeUse)
    {
        
    }

    protected BasePeriodicTask(TimeSpan interval, ITaskFactory taskFactory, ITimer timer, ILogger logger,
        CancellationToken stoppingToken, bool oneTimeUse = false)
    {
        _taskFactory = taskFactory;
        Timer = timer;
        _logger = logger;
        
        Timer.Interval = interval;
        Timer.Tick += OnTimerTick;
        
        _oneTimeUse = oneTimeUse;
        
        _stoppingToken = stoppingToken;
        // Cancelling the stopping token stops the timer, so no further ticks start runs.
        _stoppingToken.Register(Timer.Stop);
    }
    
    public bool IsRunning => Timer.IsRunning;

    private void OnTimerTick(object sender, EventArgs e) =>
        RunTask(new PeriodicTaskTriggeredEventArgs(false, false, e));

    /// <summary>
    /// async void is used because timer events cannot await; RunTaskInternal catches its own
    /// exceptions inside the try.
    /// </summary>
    protected async void RunTask(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        Task runTask;
        // Flow is suppressed so the run does not inherit the caller's ExecutionContext and
        // AsyncLocal values; the task is only created inside the scope, because the flow control
        // must be undone on the same thread before any await.
        using (System.Threading.ExecutionContext.SuppressFlow())
        {
            runTask = RunTaskInternal(eventArgs);
        }
        
        await runTask.ConfigureAwait(false);
    }
    
    private async Task RunTaskInternal(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        // A one-time task stops its timer before running, so the run in progress is the last one
        // the timer starts.
        if (_oneTimeUse)
        {
            Timer.Stop();
        }

        try
        {
            // Runs triggered while another is active wait here; cancellation during the wait
            // throws OperationCanceledException, which is logged as a warning below.
            using (await _lock.LockAsync(_stoppingToken))
            {
                await _taskFactory.Run(async () =>
                {
                    BrareVan.Infrastructure.Logging.Extensions.Tracing.LoggingTraceIdContext.ForceSet();
                    await BeforeExecute();
                    await Execute(eventArgs);
                    await AfterExecute();
                }, BackgroundThreadType.Worker, _stoppingToken);
            }
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("Periodic task {TaskName} cancelled", GetTaskName());
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error executing periodic task {TaskName}", GetTaskName());
        }
    }

    public TimeSpan InitialInterval => Timer.Interval;

    public abstract void Start(Func<CancellationToken, Task> action, bool startImmediately = false);
    public abstract void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false);

    public abstract void Stop();

    public abstract void SetInterval(TimeSpan interval);

    public abstract void Reset();
    
    protected virtual string GetTaskName()
    {
        return GetType().Name;
    }

    protected abstract Task Execute(PeriodicTaskTriggeredEventArgs eventArgs);

    protected virtual Task BeforeExecute()
    {
        LogExecution("Executing periodic task");
        return Task.CompletedTask;
    }

    protected virtual Task AfterExecute()
    {
        LogExecution("Finished executing periodic task");
        return Task.CompletedTask;
    }

    public void RunNow()
    {
        // Manual runs pass true as the first argument, where timer ticks pass false.
        RunTask(new PeriodicTaskTriggeredEventArgs(true, false));
    }

    public void Dispose()
    {
        Timer?.Dispose();
    }

    protected void LogExecution(string message)
    {
        if (ShouldLog())
        {
            _logger.LogDebug("{Message} {Name}", message, GetTaskName());
        }
    }

    /// <summary>
    /// Compares the current timer interval, so changing the interval can switch logging on or off.
    /// </summary>
    private bool ShouldLog()
    {
        return Timer.Interval >= _minimumTaskIntervalForLogging;
    }
}
