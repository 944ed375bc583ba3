/*
 * Puts the native Firewall behind the INativeFirewall interface by forwarding each call, with the
 * same arguments and return value, to one wrapped instance. The wrapper keeps no state of its own,
 * so each Is...Enabled query reports whatever the Firewall holds after earlier Enable or Disable
 * calls.
 */
using Liberation.Native.Firewall.Net;
using System.Collections.Generic;
using System.Net;

namespace LorbeRel.Service.NativeFirewall
{
    public class NativeFirewallWrapper : INativeFirewall
    {
        /// <summary>
        /// Assigned once in the constructor without a null check, so a null firewall only fails at
        /// the first forwarded call.
        /// </summary>
        private readonly Firewall _firewall;

        public NativeFirewallWrapper(Firewall firewall)
        {
            _firewall = firewall;
        }

        public bool IsDhcpEnabled()
        {
            return _firewall.IsDhcpEnabled();
        }

        public void EnableDhcp()
        {
            _firewall.EnableDhcp();
        }

        public void DisableDhcp()
        {
            _firewall.DisableDhcp();
        }

        public bool IsInternetEnabled()
        {
            return _firewall.IsInternetEnabled();
        }

        public void EnableInternet()
        {
            _firewall.EnableInternet();
        }

        /// <summary>
        /// Both whitelists are passed on as given, without copying, filtering or checking for null.
        /// </summary>
        public void DisableInternet(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterface)
        {
            _firewall.DisableInternet(whitelistedAppsExecutables, whitelistedInterface);
        }

        public bool IsLeakProtectionEnabled()
        {
            return _firewall.IsLeakProtectionEnabled();
        }

        /// <summary>
        /// The IP string, interface names, adapter LUID and address array reach the native layer
        /// unvalidated.
        /// </summary>
        public void EnableLeakProtection(string whitelistedIp, IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] ipAddresses)
        {
            _firewall.EnableLeakProtection(whitelistedIp, allowedInterfaces, currentAdapterLuid, ipAddresses);
        }

        public void DisableLeakProtection()
        {
            _firewall.DisableLeakProtection();
        }

        public bool IsLocalNetworkEnabled()
        {
            return _firewall.IsLocalNetworkEnabled();
        }

        public void EnableLocalNetwork()
        {
            _firewall.EnableLocalNetwork();
        }

        public void DisableLocalNetwork()
        {
            _firewall.DisableLocalNetwork();
        }

        /// <summary>
        /// As with leak protection, interfaces, LUID and addresses go through untouched.
        /// </summary>
        public void EnableMeshnetRules(IEnumerable<string> allowedInterfaces, ulong currentAdapterLuid, IPAddress[] whiteListIps)
        {
            _firewall.EnableMeshnetRules(allowedInterfaces, currentAdapterLuid, whiteListIps);
        }

        public void DisableMeshnetRules()
        {
            _firewall.DisableMeshnetRules();
        }
    }
}
