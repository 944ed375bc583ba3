/*
 * Satisfies IDispatcher in the service, where no UI thread exists to dispatch to. Every overload
 * throws InvalidOperationException without running the callback, whatever priority it gets. None
 * of the methods is async, so the exception is raised at the call itself, not later when a
 * returned task is awaited.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Service.Events;

public class ServiceUiDispatcher : IDispatcher
{
    /// <summary>
    /// All five overloads share this text, so each failure reports the same message.
    /// </summary>
    private const string ErrorMessage = "Cannot dispatch on UI thread from service ";
    public void Invoke(Action callback, int priority)
    {
        throw new InvalidOperationException(ErrorMessage);
    }

    public Task<bool?> InvokeWithResponseAsync(Func<bool?> callback, int priority)
    {
        throw new InvalidOperationException(ErrorMessage);
    }

    public Task<bool?> InvokeWithResponseAsync(Func<Task<bool?>> callback, int priority)
    {
        throw new InvalidOperationException(ErrorMessage);
    }

    public bool? InvokeWithResponse(Func<bool?> callback, int priority)
    {
        throw new InvalidOperationException(ErrorMessage);
    }

    public Task InvokeAsync(Func<Task> callback, int priority)
    {
        throw new InvalidOperationException(ErrorMessage);
    }
}
