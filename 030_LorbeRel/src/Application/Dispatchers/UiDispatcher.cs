using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Dispatchers
{
    public class UiDispatcher : IDispatcher
    {
        /// <summary>
        /// The priority argument is ignored; every callback runs synchronously at ContextIdle,
        /// which blocks the caller until it finishes. The other members ignore it too and run at
        /// ContextIdle; the async ones return without waiting.
        /// </summary>
        public void Invoke(Action callback, int priority)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(callback, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        public Task<bool?> InvokeWithResponseAsync(Func<bool?> callback, int priority)
        {
            return System.Windows.Application.Current.Dispatcher.InvokeAsync(callback, System.Windows.Threading.DispatcherPriority.ContextIdle).Task;
        }

        public Task<bool?> InvokeWithResponseAsync(Func<Task<bool?>> callback, int priority)
        {
            return System.Windows.Application.Current.Dispatcher.InvokeAsync(callback, System.Windows.Threading.DispatcherPriority.ContextIdle).Task.Unwrap();
        }

        public bool? InvokeWithResponse(Func<bool?> callback, int priority)
        {
            return System.Windows.Application.Current.Dispatcher.Invoke(callback, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        public Task InvokeAsync(Func<Task> callback, int priority)
        {
            return System.Windows.Application.Current.Dispatcher.InvokeAsync(callback, System.Windows.Threading.DispatcherPriority.ContextIdle).Task.Unwrap();
        }
    }
}
