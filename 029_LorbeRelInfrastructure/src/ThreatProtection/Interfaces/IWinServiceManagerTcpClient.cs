using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// TCP client for winservice manager
    /// </summary>
    public interface IWinServiceManagerTcpClient
    {
        /// <summary>
        /// Stops service
        /// </summary>
        /// <returns>Task</returns>
        Task Stop();
    }
}
