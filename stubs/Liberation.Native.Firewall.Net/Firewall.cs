// Stand-in for the native firewall binding Liberation.Native.Firewall.Net: the rules live in the
// Windows Filtering Platform through a native library that is not rebuilt. It keeps the
// constructor and the calls the client service makes; every rule change throws
// PlatformNotSupportedException and every query answers that nothing is blocked.
using System;
using System.Collections.Generic;
using System.Net;

namespace Liberation.Native.Firewall.Net
{
    /// <summary>
    /// One firewall feature: the fixed GUID its rules are filed under, with a name and description.
    /// </summary>
    public class FeatureIdentity
    {
        public FeatureIdentity(Guid id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string Description { get; }
    }

    public class Firewall
    {
        private readonly Action<string> _log;

        public Firewall(FeatureIdentity firewall, FeatureIdentity killSwitch, FeatureIdentity localNetwork,
            FeatureIdentity dhcp, FeatureIdentity leakProtection, FeatureIdentity interfacesLeakProtection,
            FeatureIdentity windowsFirewall, FeatureIdentity meshnetWindowsFirewall, string executablePath,
            Action<string> log)
        {
            _log = log;
        }

        public bool IsDhcpEnabled() => true;
        public bool IsInternetEnabled() => true;
        public bool IsLeakProtectionEnabled() => false;
        public bool IsLocalNetworkEnabled() => true;

        public void EnableDhcp() => throw NotRebuilt();
        public void DisableDhcp() => throw NotRebuilt();
        public void EnableInternet() => throw NotRebuilt();
        public void DisableInternet(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface) => throw NotRebuilt();
        public void EnableLeakProtection(string whitelistedIp, IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] ipAddresses) => throw NotRebuilt();
        public void DisableLeakProtection() => throw NotRebuilt();
        public void EnableLocalNetwork() => throw NotRebuilt();
        public void DisableLocalNetwork() => throw NotRebuilt();
        public void EnableMeshnetRules(IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] whiteListIps) => throw NotRebuilt();
        public void DisableMeshnetRules() => throw NotRebuilt();

        private PlatformNotSupportedException NotRebuilt()
        {
            _log?.Invoke("The native firewall is not available in this build.");
            return new PlatformNotSupportedException("The native firewall library is not rebuilt.");
        }
    }
}
