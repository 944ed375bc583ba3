using System.Runtime.CompilerServices;

namespace LorbeRel.Core.Concurrency;

/// <summary>
/// Asynchronous initialization wrapper for <see cref="Lazy{T}"/>
/// </summary>
/// <typeparam name="T">The type of object that is being asynchronously initialized</typeparam>
public class AsyncLazy<T> : Lazy<Task<T>>
{
    /// <summary>
    /// The factory runs once on first access, and a faulted task stays cached for later awaiters.
    /// </summary>
    public AsyncLazy(Func<Task<T>> taskFactory)
        : base(taskFactory)
    { }

    /// <summary>
    /// The factory always receives CancellationToken.None.
    /// </summary>
    public AsyncLazy(Func<CancellationToken, Task<T>> taskFactory)
        : base(() => taskFactory.Invoke(CancellationToken.None))
    { }

    public TaskAwaiter<T> GetAwaiter()
        => Value.GetAwaiter();
}
