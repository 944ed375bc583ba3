/*
 * Runs each sequential startup step by handing its delegate and token to the injected task factory
 * with the LongRunning background thread type. StartupModule installs it as the sequential step
 * scheduler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Parallel;
using LorbeRel.Core.Contracts.Models.Parallel;
using BrareVan.LorbeRel.Startup.Executors;

namespace LorbeRel.Startup.Executors;

public class TaskFactorySequentialStepScheduler : ISequentialStepScheduler
{
    private readonly ITaskFactory _taskFactory;

    public TaskFactorySequentialStepScheduler(ITaskFactory taskFactory)
    {
        _taskFactory = taskFactory;
    }

    public Task Run(Func<Task> action, CancellationToken token)
    {
        return _taskFactory.Run(action, BackgroundThreadType.LongRunning, token);
    }
}
