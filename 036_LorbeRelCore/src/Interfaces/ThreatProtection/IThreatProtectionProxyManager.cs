/*
 * The host is a synchronous property, while enabling, disabling and reading the current
 * ProxySettings are all asynchronous.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionProxyManager
    {
        string ThreatProtectionHost { get; }
        Task<bool> IsUsingLibmanglerLoki();
        Task Enable();
        Task<ProxySettings> GetCurrentSettings();
        Task Disable();
    }
}
