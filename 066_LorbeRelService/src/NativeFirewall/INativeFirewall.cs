/*
 * Each feature here is a switch with a state query plus an enable and a disable call: DHCP,
 * internet, leak protection and local network. Meshnet rules have only enable and disable. Some
 * calls take allow lists: executables and interfaces for DisableInternet, and interfaces, the
 * current adapter's LUID and addresses for leak protection and meshnet.
 */
using System.Collections.Generic;
using System.Net;

namespace LorbeRel.Service.NativeFirewall
{
    /// <summary>
    /// The native firewall's switches as the service calls them.
    /// </summary>
    public interface INativeFirewall
    {
        bool IsDhcpEnabled();
        void EnableDhcp();
        void DisableDhcp();
        bool IsInternetEnabled();
        void EnableInternet();
        void DisableInternet(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface);
        bool IsLeakProtectionEnabled();
        void EnableLeakProtection(string whitelistedIp, IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] ipAddresses);
        void DisableLeakProtection();
        bool IsLocalNetworkEnabled();
        void EnableLocalNetwork();
        void DisableLocalNetwork();
        void EnableMeshnetRules(IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] whiteListIps);
        void DisableMeshnetRules();
    }
}
