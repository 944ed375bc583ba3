using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// IPC-client for registering channel for threat protection service
    /// </summary>
    public interface IServiceChannelIpcClient
    {
        /// <summary>
        /// Registers channel for threat protection service.
        /// </summary>
        /// <param name="channelName">Channel to register</param>
        Task RegisterChannel(string channelName);

        /// <summary>
        /// Is service ready for grpc communication
        /// </summary>
        /// <returns>Is service ready</returns>
        Task<bool> IsServiceReady();
    }
}
