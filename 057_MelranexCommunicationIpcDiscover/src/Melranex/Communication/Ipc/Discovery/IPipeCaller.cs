using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery;

/// <summary>
/// Calls the remote implementations of T found by pipe discovery. See <see cref="PipeCaller{T}"/>.
/// </summary>
public interface IPipeCaller<T> where T : class
{
    Task<TResult> InvokeFirstOrDefault<TResult>(Func<T, Task<TResult>> invoke, TResult defaultResult = default,
        CancellationToken cancellationToken = default);
}
