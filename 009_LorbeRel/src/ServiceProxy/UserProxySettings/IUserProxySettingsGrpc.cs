/*
 * Reads, applies and restores proxy settings for a user identified by security ID; each changing
 * call reports success as a bool, and the read may return null.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.ServiceProxy.UserProxySettings
{
    public interface IUserProxySettingsGrpc
    {
        Task<ProxySettings?> GetProxySettings(string userSecurityId);

        Task<bool> ApplyAndStorePreviousProxySettings(string userSecurityId, string proxyServer, bool proxyEnabled);

        Task<bool> RestoreProxySettings(string userSecurityId);

        Task<bool> ApplyProxySettings(string userSecurityId, string proxyServer, bool proxyEnabled);
    }
}
