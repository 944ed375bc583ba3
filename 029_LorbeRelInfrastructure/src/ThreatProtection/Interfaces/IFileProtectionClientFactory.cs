using gRPCContracts;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for file protection client factory
    /// </summary>
    public interface IFileProtectionClientFactory
    {
        /// <summary>
        /// Gets client for file protection
        /// </summary>
        /// <returns>Client for file protection</returns>
        FileProtection.FileProtectionClient GetClient();
    }
}
