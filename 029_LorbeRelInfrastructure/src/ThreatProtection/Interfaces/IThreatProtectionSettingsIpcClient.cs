using LorbeRel.Core.Models.Settings;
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
    }
}
