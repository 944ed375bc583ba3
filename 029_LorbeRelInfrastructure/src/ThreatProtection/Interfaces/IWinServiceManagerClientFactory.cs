using gRPCContracts;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for winservice manager grpc client factory
    /// </summary>
    public interface IWinServiceManagerClientFactory
    {
        /// <summary>
        /// Gets grpc client for winservice manager
        /// </summary>
        /// <returns>WinServiceManagerClient</returns>
        WinServiceManager.WinServiceManagerClient GetClient();
    }
}
