using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Discovery
{
    /// <summary>
    /// Finds the IPC servers on this machine's pipes, what capability each announces and which
    /// interfaces each implements.
    /// </summary>
    public interface IPipeDiscovery
    {
        delegate Task PipeChanged(string channelName, string capability);

        event PipeChanged OnPipeAdded;
        event PipeChanged OnPipeRemoved;

        string[] ChannelsOfCapability(string capability);

        PipeCaller<T> GetCaller<T>() where T : class;

        T[] GetImplementationsOf<T>() where T : class;

        Task InitialSetup();
    }
}
