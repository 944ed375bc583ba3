/*
 * Contract for reading and setting a per-user proxy, keyed by security identifier, plus a network
 * availability check.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.InternetOptions
{
    public interface IInternetOptionsWrapper
    {
        bool SetProxy(string userSecurityId, string proxyHost, bool proxyEnabled);

        ProxySettings GetProxyValue(string userSecurityId);

        bool IsNetworkAvailable();
    }
}
