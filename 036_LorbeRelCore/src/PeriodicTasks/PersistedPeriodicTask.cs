/*
 * Gates an inner periodic task with a stored last-run time. Each inner tick only asks the time
 * manager whether this job's own interval has passed. When it has, the action runs and the time is
 * refreshed afterwards. If the action throws, the refresh is skipped and the next tick tries
 * again. Reset and SetInterval act on the stored time and the gate interval, not on the inner
 * timer.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Parallel;

namespace LorbeRel.Core.PeriodicTasks;

public class PersistedPeriodicTask : IPeriodicTask
{
    private Func<CancellationToken, Task>? _wrappedAction;
    private readonly Guid _jobId;
    private readonly IPeriodicTask _periodicTask;
    private readonly PeriodicTasksTimeManager _timeManager;
    private readonly ILogger _logger;
    private TimeSpan _interval;

    public PersistedPeriodicTask(in Guid jobId,
        IPeriodicTask periodicTask,
        in TimeSpan interval,
        PeriodicTasksTimeManager timeManager,
        ILogger logger)
    {
        _jobId = jobId;
        _periodicTask = periodicTask;
        _timeManager = timeManager;
        _logger = logger;
        _interval = interval;
    }

    public bool IsRunning => _periodicTask.IsRunning;
    /// <summary>
    /// Reflects SetInterval changes, not the inner timer's interval.
    /// </summary>
    public TimeSpan InitialInterval => _interval;

    public void SetInterval(TimeSpan interval)
    {
        // Changes only the gate interval. Inner ticks keep their own pace.
        _interval = interval;
    }

    public void Reset()
    {
        // Stamps now as the last run, postponing the next run by a full interval. The inner timer
        // is untouched.
        _timeManager.RefreshTime(_jobId);
    }

    /// <summary>
    /// Unlike PeriodicTask, the default here is true.
    /// </summary>
    public void Start(Func<CancellationToken, Task> action, bool startImmediately = true)
    {
        _wrappedAction = action;
        Start((args, ct) => action(ct), startImmediately);
    }

    public void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = true)
    {
        // With false, the current time is stamped so the first run waits a full interval. With
        // true, the gate decides on the first tick and runs if the job was never recorded or is
        // overdue.
        if (!startImmediately)
        {
            Reset();
        }
        
        _periodicTask.Start(async (eventArgs, ct) =>
        {
            BrareVan.Infrastructure.Logging.Extensions.Tracing.LoggingTraceIdContext.ForceSet();
            _logger.LogDebug("Checking if persisted {JobId} can be executed. Job interval: {TotalMinutes}", _jobId, _interval.TotalMinutes);
            if (_timeManager.TimePassed(_jobId, _interval))
            {
                LogTarget((Delegate?)_wrappedAction ?? action);
                await action(eventArgs, ct);
                _timeManager.RefreshTime(_jobId);
            }
        }, startImmediately: false);
    }

    public void RunNow()
    {
        _periodicTask.RunNow();
    }
    
    public void Stop()
    {
        _periodicTask.Stop();
    }

    private void LogTarget(Delegate del)
    {
        // Only jobs with intervals of ten minutes or more are logged at information level.
        if (_interval >= TimeSpan.FromMinutes(10))
        {
            var className = del.Target?.GetType().Name ?? del.Method.DeclaringType?.Name;
            var methodName = del.Method.Name;
            _logger.LogInformation("Executing persisted periodic task {OwningClassName}:{MethodName}", className, methodName);
        }
    }

    public void Dispose()
    {
        _periodicTask.Dispose();
    }
}
