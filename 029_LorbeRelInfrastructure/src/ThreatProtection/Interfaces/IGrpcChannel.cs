using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Wrapper interface for gRPC channel
    /// </summary>
    public interface IGrpcChannel
    {
        /// <summary>
        /// Shuts down all channels.
        /// </summary>
        /// <returns>Task</returns>
        Task Shutdown();
    }
}
