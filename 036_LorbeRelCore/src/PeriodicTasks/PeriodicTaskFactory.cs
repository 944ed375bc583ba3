/*
 * Builds periodic tasks that all share one cancellation token source, so disposing the factory
 * cancels the stopping token held by every task it created. Each task gets its own logger from the
 * factory and the shared task factory. Variants cover a fixed interval, a policy, an injected
 * timer, one-time use and pausing. The persisted variant wraps a task the caller has already built
 * and gates it through the shared time manager.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Contracts.Interfaces.Parallel;

namespace LorbeRel.Core.PeriodicTasks;

public class PeriodicTaskFactory : IPeriodicTaskFactory, IDisposable
{
    /// <summary>
    /// Source of the stopping token passed to every created task. It lives as long as the factory.
    /// </summary>
    private readonly CancellationTokenSource _stoppingCancellationTokenSource;
    private readonly ITaskFactory _taskFactory;
    private readonly PeriodicTasksTimeManager _timeManager;
    private readonly ILoggerFactory _loggerFactory;

    public PeriodicTaskFactory(ITaskFactory taskFactory, PeriodicTasksTimeManager timeManager, ILoggerFactory loggerFactory)
    {
        _stoppingCancellationTokenSource = new CancellationTokenSource();
        _taskFactory = taskFactory;
        _timeManager = timeManager;
        _loggerFactory = loggerFactory;
    }

    public IPeriodicTask Create(TimeSpan interval)
    {
        return new PeriodicTask(interval, _taskFactory, _loggerFactory.CreateLogger<PeriodicTask>(), _stoppingCancellationTokenSource.Token);
    }

    public IPeriodicTask Create(PeriodicTaskPolicy policy)
    {
        return new PeriodicTask(policy, _taskFactory, _loggerFactory.CreateLogger<PeriodicTask>(), _stoppingCancellationTokenSource.Token);
    }

    public IPeriodicTask Create(TimeSpan interval, ITimer timer)
    {
        return new PeriodicTask(interval, _taskFactory, timer, _loggerFactory.CreateLogger<PeriodicTask>(), _stoppingCancellationTokenSource.Token);
    }

    public IPeriodicTask CreateOneTime(TimeSpan interval)
    {
        // The final true marks the task for one-time use.
        return new PeriodicTask(interval, _taskFactory, _loggerFactory.CreateLogger<PeriodicTask>(), _stoppingCancellationTokenSource.Token, true);
    }

    public IPeriodicTask CreateOneTime(TimeSpan interval, ITimer timer)
    {
        return new PeriodicTask(interval, _taskFactory, timer, _loggerFactory.CreateLogger<PeriodicTask>(), _stoppingCancellationTokenSource.Token, true);
    }

    public IPeriodicTaskWithPause CreateWithPause(TimeSpan interval)
    {
        return new PeriodicTaskWithPause(interval, _taskFactory, _loggerFactory.CreateLogger<PeriodicTaskWithPause>(),
            _stoppingCancellationTokenSource.Token);
    }

    public IPeriodicTaskWithPause CreateWithPause(TimeSpan interval, ITimer timer)
    {
        return new PeriodicTaskWithPause(interval, _taskFactory, timer, _loggerFactory.CreateLogger<PeriodicTaskWithPause>(), _stoppingCancellationTokenSource.Token);
    }

    public IPeriodicTask CreatePersistedPeriodicTask(Guid jobId, IPeriodicTask periodicTask, TimeSpan interval)
    {
        // The interval given here only gates runs against the stored time and is separate from the
        // wrapped task's own timer interval.
        return new PersistedPeriodicTask(in jobId, periodicTask, in interval, _timeManager,_loggerFactory.CreateLogger<PersistedPeriodicTask>());
    }

    public void Dispose()
    {
        // Cancelling before disposing lets tokens already handed out observe the cancellation. Any
        // Create call after this throws, because reading Token from a disposed source raises
        // ObjectDisposedException.
        _stoppingCancellationTokenSource.Cancel();
        _stoppingCancellationTokenSource.Dispose();
    }
}
