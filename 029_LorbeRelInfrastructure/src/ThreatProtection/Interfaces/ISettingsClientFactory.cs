using gRPCContracts;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for threat protection settings client factory
    /// </summary>
    public interface ISettingsClientFactory
    {
        /// <summary>
        /// Gets client for threat protection settings
        /// </summary>
        /// <returns>Client for threat protection settings</returns>
        gRPCContracts.Settings.SettingsClient GetClient();
    }
}
