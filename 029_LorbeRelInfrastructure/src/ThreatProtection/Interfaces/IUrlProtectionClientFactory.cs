using gRPCContracts;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Client factory interface for UrlProtection service
    /// </summary>
    public interface IUrlProtectionClientFactory
    {
        /// <summary>
        /// Gets an instance of UrlProtectionClient.
        /// </summary>
        /// <returns>Client for interaction with url protection component</returns>
        UrlProtection.UrlProtectionClient GetClient();
    }
}
