using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery.PubSub
{
    /// <summary>
    /// Sends a message to the subscribers of its type in every IPC process.
    /// </summary>
    public interface IPublisher
    {
        Task Publish<T>(T message);
    }
}
