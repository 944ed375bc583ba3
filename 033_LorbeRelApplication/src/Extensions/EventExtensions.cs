/*
 * Raises events so that each subscriber runs on the thread its target object belongs to. WPF
 * objects are reached through their Dispatcher, and ISynchronizeInvoke targets are marshalled when
 * they report InvokeRequired. Any other subscriber runs directly on the caller's thread.
 * Dispatched handlers run asynchronously, so the raise can return before they execute.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace LorbeRel.Application.Extensions;

public static class EventExtensions
{
    /// <summary>
    /// Does nothing when the event has no subscribers.
    /// </summary>
    public static void ThreadAwareRaise<TEventArgs>(
        this EventHandler<TEventArgs>? customEvent,
        object? sender,
        TEventArgs e)
        where TEventArgs : EventArgs
    {
        if (customEvent == null)
        {
            return;
        }

        // Handlers are walked one at a time so each can be routed by its own Target. Static
        // methods have a null Target and fall through to the default branch.
        foreach (var handler in customEvent.GetInvocationList().OfType<EventHandler<TEventArgs>>())
        {
            switch (handler.Target)
            {
                // BeginInvoke queues the call even when the caller is already on the dispatcher's
                // thread, so the handler runs after the current dispatcher work.
                case DispatcherObject dispatcherObject:
                    dispatcherObject.Dispatcher.BeginInvoke(handler, sender, e);
                    break;

                case ISynchronizeInvoke { InvokeRequired: true } synchronizeInvoke:
                    synchronizeInvoke.BeginInvoke(handler, new[] { sender, e });
                    break;

                default:
                    handler(sender, e);
                    break;
            }
        }
    }

    /// <summary>
    /// Same routing as the generic overload, passing EventArgs.Empty; also does nothing on a null event.
    /// </summary>
    public static void ThreadAwareRaise(
        this EventHandler? customEvent,
        object? sender)
    {
        if (customEvent == null)
        {
            return;
        }

        foreach (var handler in customEvent.GetInvocationList().OfType<EventHandler>())
        {
            switch (handler.Target)
            {
                case DispatcherObject dispatcherObject:
                    dispatcherObject.Dispatcher.BeginInvoke(handler, sender, EventArgs.Empty);
                    break;

                case ISynchronizeInvoke { InvokeRequired: true } synchronizeInvoke:
                    synchronizeInvoke.BeginInvoke(handler, new[] { sender, EventArgs.Empty });
                    break;

                default:
                    handler(sender, EventArgs.Empty);
                    break;
            }
        }
    }
}
