using System;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.Dispatchers
{
    public class UiDispatcher : IDispatcher
    {
        /// <summary>
        /// The priority argument is ignored; every callback runs synchronously at ContextIdle,
        /// which blocks the caller until it finishes.
        /// </summary>
        public void Invoke(Action callback, int priority)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(callback, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
