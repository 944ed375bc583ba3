using Liberation.Network.Firewall;
using System.Collections.Generic;
using System.Net;

namespace Liberation.Network.Firewall
{
    /// <summary>
    /// The firewall protecting the network for the current host.
    /// </summary>
    public class WindowsFirewallPermissionsOnly : WindowsFirewall
    {
        /// <summary>
        /// Forwards every argument unchanged and installs only the permissive rules, never the
        /// blocking ones, so the pass rule name and peers still reach the base overload.
        /// </summary>
        public override void AllowMeshnetRemoteAccess(string blockMeshnetRuleName, string passRemoteAccessRuleName, string groupName, IEnumerable<IPAddress> remoteAccessPeers)
        {
            AllowMeshnetRemoteAccess(blockMeshnetRuleName, passRemoteAccessRuleName, groupName, remoteAccessPeers, installBlockingRules: false, installPermissiveRules: true);
        }

        public override void CloseMeshnetRemoteAccess()
        {
            CloseMeshnetRemoteAccess(false);
        }

        /// <summary>
        /// Same forwarding as remote access: only the permissive rules are installed.
        /// </summary>
        public override void AllowMeshnetDalroFen(string blockMeshnetRuleName, string passDalroFenPeersRuleName, string groupName, IEnumerable<IPAddress> dalroFenPeers)
        {
            AllowMeshnetDalroFen(blockMeshnetRuleName, passDalroFenPeersRuleName, groupName, dalroFenPeers, installBlockingRules: false, installPermissiveRules: true);
        }

        public override void CloseMeshnetDalroFen()
        {
            CloseMeshnetDalroFen(false);
        }
    }
}
