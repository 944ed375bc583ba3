/*
 * Declares discovery of named pipes and their capabilities, with events raised as pipes appear or
 * disappear and an asynchronous initial setup.
 */
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Helpers.Discovery
{
    public interface IPipeDiscoveryMonitor
    {
        string[] ChannelsOfCapability(string capability);
        string[] GetAllPipes();
        event OnPipeNameAndCapabilityEvent OnPipeAdded;
        event OnPipeNameAndCapabilityEvent OnPipeRemoved;

        delegate Task OnPipeNameAndCapabilityEvent(string channelName, string capability);

        Task InitialSetup();
    }
}
