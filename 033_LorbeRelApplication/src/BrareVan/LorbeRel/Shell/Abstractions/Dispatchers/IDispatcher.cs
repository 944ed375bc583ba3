using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

/// <summary>
/// Runs work on the UI thread.
/// </summary>
public interface IDispatcher
{
    void Invoke(Action action);

    /// <summary>
    /// Runs the action on the UI thread at the given priority and waits for it.
    /// </summary>
    void Invoke(Action action, Priority priority);

    void BeginInvoke(Action action);

    Task InvokeAsync(Action action);

    Task InvokeAsync(Func<Task> action);

    Task<T> InvokeAsync<T>(Func<T> action);
}
