/*
 * Runs work on the chosen BackgroundThreadType, Worker by default, with optional cancellation. The
 * four overloads accept sync or async delegates, with or without a result, so the caller always
 * gets back a Task or Task<T> to await.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Parallel;

namespace LorbeRel.Core.Interfaces.Parallel
{
    public interface ITaskFactory
    {
        Task Run(Func<Task> func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);
        Task<T> Run<T>(Func<Task<T>> func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);
        Task Run(Action func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);
        Task<T> Run<T>(Func<T> func, BackgroundThreadType thread = BackgroundThreadType.Worker, CancellationToken token = default);
    }
}
