using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for technology-agnostic IPC client
    /// </summary>
    public interface IThreatProtectionSettingsIpcClient
    {
        /// <summary>
        /// Pushes the whole settings object to the threat-protection service.
        /// </summary>
        Task SetThreatProtectionSettings(ThreatProtectionSettings settings);
        /// <summary>
        /// Replaces the token that the service uses.
        /// </summary>
        Task UpdateToken(string token);
        /// <summary>
        /// Asks the service whether Firefox must be closed for this user and domain.
        /// </summary>
        Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName);
        /// <summary>
        /// Gives the service the app's context (client name and version, paths) its analytics read.
        /// </summary>
        Task InitializeContext(ThreatProtectionSettings settings);
        Task SetBlockableCategoryContext(BlockableCategory category, bool enabled);
        Task SetLocationContext(string city, string region, string country);
        /// <summary>
        /// The running service's version, as text.
        /// </summary>
        Task<string> GetThreatProtectionVersion();
    }
}
