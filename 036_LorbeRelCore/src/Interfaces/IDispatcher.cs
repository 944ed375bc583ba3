/*
 * Contract for running callbacks on a dispatcher at an integer priority, by default
 * DispatcherPriority.Normal cast to int. Calls run synchronously or async, and some return a
 * nullable bool.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces;

public interface IDispatcher
{
    void Invoke(Action callback, int priority = (int)LorbeRel.Core.Common.DispatcherPriority.Normal);
    Task<bool?> InvokeWithResponseAsync(Func<bool?> callback, int priority);
    Task<bool?> InvokeWithResponseAsync(Func<Task<bool?>> callback, int priority);
    bool? InvokeWithResponse(Func<bool?> callback, int priority);
    Task InvokeAsync(Func<Task> callback, int priority = (int)LorbeRel.Core.Common.DispatcherPriority.Normal);
}
