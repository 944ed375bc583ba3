using System;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery.PubSub
{
    /// <summary>
    /// Receives the messages of type T that any IPC process publishes.
    /// </summary>
    public interface ISubscriber
    {
        void Subscribe<T>(Func<T, Task> handler);
    }
}
