/*
 * Raises an event so that each subscriber runs on the thread its target object belongs to. It
 * walks the invocation list and dispatches each handler separately.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

namespace LorbeRel.Application.Core.Extensions
{
    public static class EventExtensions
    {
        public static void ThreadAwareRaise<TEventArgs>(this EventHandler<TEventArgs> customEvent, object sender, TEventArgs e) where TEventArgs : EventArgs
        {
            // customEvent must not be null, because GetInvocationList is called on it directly;
            // callers should check for subscribers before raising.
            foreach (var handler in customEvent.GetInvocationList().OfType<EventHandler<TEventArgs>>())
            {
                switch (handler.Target)
                {
                    // WPF objects always get an asynchronous BeginInvoke on their dispatcher, even
                    // when the caller is already on that thread, so the handler runs after this
                    // method returns.
                    case DispatcherObject dispatcherObject:
                        dispatcherObject.Dispatcher.BeginInvoke(handler, sender, e);
                        break;
                    case ISynchronizeInvoke syncInvoker when syncInvoker.InvokeRequired:
                        syncInvoker.BeginInvoke(handler, new[] { sender, e });
                        break;
                    // Static handlers have a null Target and end up here, as do WinForms targets
                    // already on their own thread; these run synchronously in list order.
                    default:
                        handler(sender, e);
                        break;
                }
            }
        }

        public static void ThreadAwareRaise(this EventHandler customEvent, object sender)
        {
            foreach (var handler in customEvent.GetInvocationList().OfType<EventHandler>())
            {
                switch (handler.Target)
                {
                    case DispatcherObject dispatcherObject:
                        dispatcherObject.Dispatcher.BeginInvoke(handler, sender, EventArgs.Empty);
                        break;
                    case ISynchronizeInvoke syncInvoker when syncInvoker.InvokeRequired:
                        syncInvoker.BeginInvoke(handler, new[] { sender, EventArgs.Empty });
                        break;
                    default:
                        handler(sender, EventArgs.Empty);
                        break;
                }
            }
        }
    }
}
