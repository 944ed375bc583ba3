/*
 * Contract for running a step through a supplied async function, either on a thread-pool thread or
 * on a thread chosen by an optional background thread type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Parallel;

namespace LorbeRel.Startup.Executors;

public interface IStepThreadExecutor
{
    Task ExecuteOnThreadPoolThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, CancellationToken token);
    Task ExecuteOnThread<T>(T step, Func<T, CancellationToken, Task> stepExecutionFunction, BackgroundThreadType? backgroundThreadType, CancellationToken token);
}
