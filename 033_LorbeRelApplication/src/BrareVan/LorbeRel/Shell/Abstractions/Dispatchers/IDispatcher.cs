using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

/// <summary>
/// Runs work on the UI thread.
/// </summary>
public interface IDispatcher
{
    void Invoke(Action action);

    void BeginInvoke(Action action);

    Task InvokeAsync(Action action);

    Task InvokeAsync(Func<Task> action);

    Task<T> InvokeAsync<T>(Func<T> action);
}
