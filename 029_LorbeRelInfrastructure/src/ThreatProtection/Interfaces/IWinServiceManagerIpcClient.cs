using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// IPC client for winservice manager
    /// </summary>
    public interface IWinServiceManagerIpcClient
    {
        /// <summary>
        /// Stops service
        /// </summary>
        /// <returns>Task</returns>
        Task Stop();
    }
}
