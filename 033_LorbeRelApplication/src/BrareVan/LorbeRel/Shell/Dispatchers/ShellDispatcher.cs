/*
 * Implements IDispatcher on the WPF dispatcher, re-reading the dispatcher on every call.
 * Synchronous Invoke blocks until the action has run. BeginInvoke always queues, even on the UI
 * thread. The async forms return an already completed or result task when called on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace BrareVan.LorbeRel.Shell.Dispatchers;

/// <summary>
/// The shell's IDispatcher over the WPF application dispatcher. Work asked for from the UI thread
/// runs at once, inline; from any other thread it is marshalled to the UI thread.
/// </summary>
public sealed class ShellDispatcher : IDispatcher
{
    /// <summary>
    /// Without a current Application, CurrentDispatcher gives the calling thread its own
    /// dispatcher, creating one if needed, so CheckAccess is then true for that caller.
    /// </summary>
    private static Dispatcher Dispatcher => System.Windows.Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

    public void Invoke(Action action) => Invoke(action, Priority.Normal);

    public void Invoke(Action action, Priority priority)
    {
        var dispatcher = Dispatcher;
        if (dispatcher.CheckAccess())
        {
            action();
            return;
        }

        // Priority matters only here; on the UI thread the action runs inline, whatever priority
        // was asked for.
        dispatcher.Invoke(action, ToDispatcherPriority(priority));
    }

    /// <summary>
    /// No CheckAccess here: the action is always queued at normal priority and not awaited, so its
    /// exceptions surface on the dispatcher rather than to the caller.
    /// </summary>
    public void BeginInvoke(Action action) => Dispatcher.BeginInvoke(action);

    public Task InvokeAsync(Action action)
    {
        var dispatcher = Dispatcher;
        if (dispatcher.CheckAccess())
        {
            // On the inline path, an exception from the action reaches the caller directly instead
            // of faulting a returned task.
            action();
            return Task.CompletedTask;
        }

        return dispatcher.InvokeAsync(action).Task;
    }

    public Task InvokeAsync(Func<Task> action)
    {
        var dispatcher = Dispatcher;
        // Unwrap makes the returned task complete when the async action finishes, not merely when
        // it starts on the UI thread.
        return dispatcher.CheckAccess() ? action() : dispatcher.InvokeAsync(action).Task.Unwrap();
    }

    public Task<T> InvokeAsync<T>(Func<T> action)
    {
        var dispatcher = Dispatcher;
        return dispatcher.CheckAccess() ? Task.FromResult(action()) : dispatcher.InvokeAsync(action).Task;
    }

    /// <summary>
    /// Every other Priority value, including Normal, maps to DispatcherPriority.Normal.
    /// </summary>
    private static DispatcherPriority ToDispatcherPriority(Priority priority) => priority switch
    {
        Priority.Background => DispatcherPriority.Background,
        Priority.Send => DispatcherPriority.Send,
        _ => DispatcherPriority.Normal,
    };
}
