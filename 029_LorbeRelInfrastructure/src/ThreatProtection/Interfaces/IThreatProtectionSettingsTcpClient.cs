/*
 * TCP form of the threat protection settings client: it has the same settings, token and Firefox
 * calls as the IPC interface, plus a readiness check the IPC interface lacks.
 */
using LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for technology-agnostic TCP client
    /// </summary>
    public interface IThreatProtectionSettingsTcpClient
    {
        Task<bool> IsClientServerReady();
        Task SetThreatProtectionSettings(ThreatProtectionSettings settings);
        Task UpdateToken(string token);
        Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName);
    }
}
