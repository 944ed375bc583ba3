/*
 * Four asynchronous calls. Two send data and only complete, one answers a bool for a user name and
 * domain name pair, and one returns the version as a string.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionSettingsClient
    {
        Task SetThreatProtectionSettings(ThreatProtectionSettings settings);
        Task UpdateToken(string token);
        Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName);
        Task<string> GetThreatProtectionVersion();
    }
}
