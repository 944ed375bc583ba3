/*
 * Contract for reading, applying and restoring proxy settings, with one apply variant that also
 * stores the previous settings for RestoreProxySettings.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.UserProxySettings
{
    public interface IUserProxySettingsProxyClient
    {
        Task<ProxySettings> GetProxySettings();

        Task<bool> RestoreProxySettings();

        Task<bool> ApplyAndStorePreviousProxySettings(string proxyServer, bool proxyEnabled);

        Task<bool> ApplyProxySettings(string proxyServer, bool proxyEnabled);
    }
}
