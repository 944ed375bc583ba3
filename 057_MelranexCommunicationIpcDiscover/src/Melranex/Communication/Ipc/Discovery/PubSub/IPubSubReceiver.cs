using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery.PubSub
{
    /// <summary>
    /// The IPC interface each process's PubSubHost serves: one published message, by type name
    /// and JSON.
    /// </summary>
    public interface IPubSubReceiver
    {
        Task Receive(string typeName, string message);
    }
}
