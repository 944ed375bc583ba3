using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Startup.Executors;

/// <summary>
/// Runs startup steps one after another.
/// </summary>
public interface ISequentialStepScheduler
{
    Task Run(Func<Task> action, CancellationToken token);
}
