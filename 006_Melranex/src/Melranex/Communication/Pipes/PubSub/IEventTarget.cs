using System;
using System.Threading;
using System.Threading.Tasks;

namespace Melranex.Communication.Pipes.PubSub
{
    /// <summary>
    /// Subscribes handlers to events of a type; Unsubscribe takes the same handler back.
    /// </summary>
    public interface IEventTarget
    {
        void Subscribe<TEvent>(Func<TEvent, CancellationToken, Task> handler);

        void Subscribe<TEvent>(Func<TEvent, Task> handler);

        void Unsubscribe<TEvent>(Func<TEvent, CancellationToken, Task> handler);

        void Unsubscribe<TEvent>(Func<TEvent, Task> handler);
    }
}
