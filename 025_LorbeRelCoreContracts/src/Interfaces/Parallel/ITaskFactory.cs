/*
 * Contract for running async or synchronous work on a chosen BackgroundThreadType, defaulting to
 * Worker and a non-cancellable default token.
 */
using LorbeRel.Core.Contracts.Models.Parallel;

namespace LorbeRel.Core.Contracts.Interfaces.Parallel;

public interface ITaskFactory
{
    Task Run(Func<Task> func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);

    Task Run(Action func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);
}
