using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

/// <summary>
/// Runs every registered <typeparamref name="TStep"/> handler for one startup step.
/// </summary>
public interface IStepExecutor<TStep>
    where TStep : class
{
    Task Execute(CancellationToken token = default);
}

/// <summary>
/// Runs every registered <typeparamref name="TStep"/> handler with the same argument.
/// </summary>
public interface IStepExecutor<TStep, in TArgument>
    where TStep : class
{
    Task Execute(TArgument argument, CancellationToken token = default);
}
