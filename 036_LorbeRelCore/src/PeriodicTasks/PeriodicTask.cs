/*
 * Runs an async action on a timer. An optional policy picks the interval for each period and caps
 * how many periods run. Both Start overloads lead into the event-args form, which stores the
 * action, starts the timer and can run it at once. Execute calls the stored action with the
 * stopping token. AfterExecute counts finished periods and, under a policy, sets the next interval
 * from the one-based period number and stops at the cap. Reset clears the count, restores the
 * first interval and restarts with the stored action.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Parallel;

namespace LorbeRel.Core.PeriodicTasks;

public class PeriodicTask : BasePeriodicTask
{

    private Func<CancellationToken, Task>? _wrappedAction;
    private Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task>? _action;
    private readonly PeriodicTaskPolicy _policy;
    /// <summary>
    /// Counts finished periods since construction or the last Reset.
    /// </summary>
    private int _currentDonePeriodsCount;

    public PeriodicTask(TimeSpan interval,
        ITaskFactory taskFactory,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false) : base(interval,
        taskFactory,
        logger,
        stoppingToken,
        oneTimeUse)
    { }
    
    public PeriodicTask(TimeSpan interval, 
        ITaskFactory taskFactory, 
        ITimer timer, 
        ILogger logger, 
        CancellationToken stoppingToken, 
        bool oneTimeUse = false)
        : base(interval, taskFactory, timer, logger, stoppingToken, oneTimeUse)
    { }

    public PeriodicTask(PeriodicTaskPolicy policy,
        ITaskFactory taskFactory,
        ILogger logger,
        CancellationToken stoppingToken,
        bool oneTimeUse = false) : base(policy.IntervalProvider(1),
        taskFactory,
        logger,
        stoppingToken,
        oneTimeUse)
    {
        _policy = policy;
    }

    protected override Task AfterExecute()
    {
        // Incremented before the policy check, so the count also grows when there is no policy.
        _currentDonePeriodsCount++;
        if (_policy == null)
        {
            return base.AfterExecute();
        }
        
        LogExecution("Finished executing periodic task with policy");
        // After the first period the count is 1, so IntervalProvider(2) sets the wait before the
        // second run.
        Timer.Interval = _policy.IntervalProvider(_currentDonePeriodsCount + 1);
        // With MaxPeriodsCount 3, the third finished run brings the count to 3 and stops the
        // timer. A null cap never stops it.
        if (_policy?.MaxPeriodsCount is not null
            && _currentDonePeriodsCount >= _policy.MaxPeriodsCount)
        {
            Stop();
        }
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Keeps the caller's delegate so GetTaskName reports it instead of the wrapping lambda.
    /// </summary>
    public override void Start(Func<CancellationToken, Task> action, bool startImmediately = false)
    {
        _wrappedAction = action;
        
        Start((args, ct) => action(ct), startImmediately);
    }

    public override void Start(Func<PeriodicTaskTriggeredEventArgs, CancellationToken, Task> action, bool startImmediately = false)
    {
        // A cap of zero or less stops the task before the action is stored, so a later Reset
        // throws.
        if (_policy?.MaxPeriodsCount is not null 
            && _policy.MaxPeriodsCount <= 0)
        {
            Stop();
            return;
        }
        
        _action = action;
        Timer.Start();
        if (startImmediately)
        {
            // Marked as an instant run, not a manual trigger.
            RunTask(new PeriodicTaskTriggeredEventArgs(false, true));
        }
    }

    protected override async Task Execute(PeriodicTaskTriggeredEventArgs eventArgs)
    {
        if (_action is null)
        {
            // Execute before any Start has nothing to run.
            throw new ArgumentNullException(paramName: nameof(_action), message: "Cannot execute task");
        }

        await _action(eventArgs, _stoppingToken);
    }

    public override void Stop()
    {
        Timer.Stop();    
    }

    public override void SetInterval(TimeSpan interval)
    {
        Timer.Interval = interval;
    }

    public override void Reset()
    {
        if (_action is null)
        {
            throw new ArgumentNullException(paramName: nameof(_action),
                message: "Cannot reset a task that task that has not been started");
        }
        
        Timer.Stop();
        _currentDonePeriodsCount = 0;
        if (_policy != null)
        {
            Timer.Interval = _policy.IntervalProvider(1);
        }

        // Restarts without startImmediately, so the first run after a reset waits a full interval.
        Start(_action);
    }

    protected override string GetTaskName()
    {
        if (_wrappedAction is not null)
        {
            // A static method has no target instance, so its declaring type is reported instead.
            return $"{(_wrappedAction.Target?.GetType() ?? _wrappedAction.Method.DeclaringType)?.Name}:{_wrappedAction.Method.Name}";
        }
        if (_action is not null)
        {
            return $"{(_action.Target?.GetType() ?? _action.Method.DeclaringType)?.Name}:{_action.Method.Name}";
        }
        return "[Unknown Task]";
    }
}
