/*
 * Manages Windows Firewall rules through the HNetCfg COM policy object for a mesh network. It
 * handles per-program UDP allows, a listener TCP port, and a default inbound block over a meshnet
 * IPv4 range with holes for chosen peers. Each rule is a new COM rule object added to the policy,
 * and rules are removed only by name, so every feature puts one name on all the rules it creates.
 * The remote-access and DalroFen features share one block rule whose holes come from both peer
 * lists held in fields, and enabling or closing either feature rebuilds that block from what
 * remains. Installed rule names collect in a set that Dispose or the finalizer deletes, and
 * SetDalroFenListenerProcess must run before either DalroFen allow path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using static Vanara.PInvoke.FirewallApi;

namespace Liberation.Network.Firewall
{
    /// <summary>
    /// Public methods either wrap every failure in WindowsFirewallException or let COM exceptions
    /// through unchanged. IsDalroFenListenerBlocked, RemoveDalroFenListenerBlock,
    /// AllowDalroFenListener and CloseDalroFenListener are the unwrapped ones.
    /// </summary>
    public class WindowsFirewall : IFirewall, IDisposable
    {
        /// <summary>
        /// Caps the removal loop in DeleteFirewallRulesByName, so one call removes at most 25 rules
        /// that share a name.
        /// </summary>
        private const int DeleteRulesMaxCount = 25;
        /// <summary>
        /// Every rule name this instance has installed, deleted by Dispose. As a set it keeps one
        /// entry when the same name is added twice. Close methods do not take names out, so Dispose
        /// tries those names again.
        /// </summary>
        private readonly ISet<string> _ruleNamesForCleanup = new SortedSet<string>();
        /// <summary>
        /// Group label from the last Allow call. The close paths reuse it when they rebuild the
        /// shared block rule.
        /// </summary>
        private string _ruleGroupName = "";
        /// <summary>
        /// Remote-access peers from the last AllowMeshnetRemoteAccess. They are holes in the shared
        /// block rule and are cleared by CloseMeshnetRemoteAccess.
        /// </summary>
        private List<IPAddress> _peersMeshnetRemoteAccess = new List<IPAddress>();
        /// <summary>
        /// Name of the block rule shared by the remote-access and DalroFen paths. Whichever Allow
        /// call ran last sets it.
        /// </summary>
        private string _ruleNameMeshnetBlock = "";
        private string _ruleNameMeshnetPassRemoteAccess = "";
        /// <summary>
        /// Program path from SetDalroFenListenerProcess. While it is empty, both DalroFen allow
        /// paths throw InvalidOperationException.
        /// </summary>
        private string _processNameDalroFenListener = "";
        /// <summary>
        /// DalroFen peers from the last AllowMeshnetDalroFen. They are the other source of holes in
        /// the block rule and are cleared by CloseMeshnetDalroFen.
        /// </summary>
        private List<IPAddress> _peersMeshnetDalroFen = new List<IPAddress>();
        /// <summary>
        /// This one name covers the allow rules for DalroFen peers and also the block rules for
        /// peers found only in the DalroFen list, so one delete by this name removes both kinds.
        /// </summary>
        private string _ruleNameMeshnetPassDalroFenPeers = "";
        private string _ruleNameMeshnetPassDalroFenListener = "";
        private bool _disposed;

        /// <summary>
        /// Runs the same rule deletion as Dispose, because Dispose(bool) ignores its flag.
        /// </summary>
        ~WindowsFirewall()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Deletes each tracked name once, then clears the set. If a deletion throws, neither the
        /// Clear nor the flag is reached, so a later call retries every name.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                foreach (string ruleName in _ruleNamesForCleanup)
                {
                    DeleteFirewallRulesByName(ruleName);
                }
                _ruleNamesForCleanup.Clear();
                _disposed = true;
            }
        }

        /// <summary>
        /// Calls Rules.Remove repeatedly, up to DeleteRulesMaxCount times, and returns how many
        /// calls succeeded. Null or whitespace names return 0 without creating the policy object.
        /// Every delete in this class goes through this method.
        /// </summary>
        private static uint DeleteFirewallRulesByName(string? ruleName)
        {
            if (string.IsNullOrWhiteSpace(ruleName))
            {
                // nothing to do
                return 0;
            }
            INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
            uint countDeleted = 0;
            try
            {
                // The loop ends after 25 calls or at the first Remove that throws. Example: if
                // calls 1 and 2 succeed and call 3 throws one of the two listed codes, the method
                // returns 2.
                for (int i = 0; i < DeleteRulesMaxCount; ++i)
                {
                    fwPolicy.Rules.Remove(ruleName);
                    ++countDeleted;
                }
            }
            catch (Exception ex)
            {
                // HResult is a signed int, so the unchecked cast keeps the same bits as a uint for
                // comparison with the hex literals.
                uint code = unchecked((uint)ex.HResult);
                // Only these two codes end the loop quietly. Any other exception propagates, and
                // rules may remain.
                if (code != 0x80070002u && code != 0x80070057u)
                {
                    // helpful for debugging, but shouldn't be exposed to user
                    throw;
                }
            }
            // No caller in this class uses the count.
            return countDeleted;
        }

        /**
         * <summary> Create firewall permission rule. Parameters <see cref="ruleName"/> and
         *           <see cref="groupName"/> serve the same purpose and it is recommended that
         *           you supply the same value for both. </summary>
         *
         *<param name="fwPolicy"> Instance of firewall policy COM object. </param>
         *<param name="protocol"> Limit rule only for packets of specific protocol when specific protocol is provided. </param>
         *<param name="inboundRule"> If set to <see cref="true"/>, the permission rule is applied for IN packets.
         *                           If set to <see cref="false"/>, the permission rule is applied for OUT packets. </param>
         *<param name="processImageFileName"> Limit rule only for packets belonging to specific process when process name is provided. </param>
         *<param name="ruleName"> Specifies display label for the created rule in the firewall policy. It can be any string. </param>
         *<param name="groupName"> One or more rules can (and often do) share a display group.
         *                  Specifies display group for the created rule in the firewall policy. </param>
         *<param name="remoteAddresses"> Limit rule only for packets eminating from or directed to specific remote addresses or subnets.
         *  The parameter is a string in the same format as created by the <see cref="IPAddressRange"/> class.
         *  For example a single IPv4 address 100.64.0.1 would be serialized to "100.64.0.1,100.64.0.1"
         *  for a range from 10.0.0.0 to 10.255.255.255 the string would be "10.0.0.0-10.255.255.255".
         *  If the parameter is <see cref="null"/> or empty, no limit of remote addresses is applied. </param>
         *<param name="ports"> Limit rule only for packets that use specific TCP or UDP ports (depending on the protocol parameter).
         *  Set of ports can be describes as a string, e.g. "20-30,40-50,70,500-1000".
         *  It is applied to local ports (if the inboundRule parameter is <see cref="true"/>) or remote ports (if the inboundRule
         *  parameter is <see cref="false"/>). If the parameter is <see cref="null"/> or empty, no limit of ports is applied. </param>
         */

        private static void CreateFirewallPermission(INetFwPolicy2 fwPolicy, ProtocolType protocol, bool inboundRule, string? processImageFileName, string ruleName, string? groupName, string? remoteAddresses, string? ports)
        {
            // A new rule object is built per call and is installed once Rules.Add returns, so if a
            // later call fails, this rule stays in place.
            INetFwRule fwRule = (INetFwRule) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"))!;
            if (!string.IsNullOrWhiteSpace(processImageFileName))
            {
                fwRule.ApplicationName = processImageFileName;
            }
            fwRule.Name = ruleName;
            fwRule.Description = ruleName;
            if (!string.IsNullOrWhiteSpace(groupName))
            {
                fwRule.Grouping = groupName;
            }
            // The ProtocolType value is cast straight to an int: Tcp, Udp and Icmp give 6, 17 and
            // 1, which are the IP protocol numbers the firewall expects.
            fwRule.Protocol = (int) protocol;
            if (!string.IsNullOrWhiteSpace(remoteAddresses))
            {
                fwRule.RemoteAddresses = remoteAddresses;
            }
            if (!string.IsNullOrWhiteSpace(ports))
            {
                if (inboundRule)
                {
                    fwRule.LocalPorts = ports;
                }
                else
                {
                    fwRule.RemotePorts = ports;
                }
            }
            fwRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;
            // "All" makes the rule apply on every interface type.
            fwRule.InterfaceTypes = "All";
            fwRule.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
            fwRule.Enabled = true;
            fwPolicy.Rules.Add(fwRule);
        }


        /// <summary>
        /// Same construction as CreateFirewallPermission except for the block action. Windows
        /// Firewall lets a matching block rule win over a matching allow rule.
        /// </summary>
        private static void CreateFirewallBlock(INetFwPolicy2 fwPolicy, ProtocolType protocol, bool inboundRule, string? processImageFileName, string ruleName, string? groupName, string? remoteAddresses, string? ports)
        {
            INetFwRule fwRule = (INetFwRule) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"))!;
            if (!string.IsNullOrWhiteSpace(processImageFileName))
            {
                fwRule.ApplicationName = processImageFileName;
            }
            fwRule.Name = ruleName;
            fwRule.Description = ruleName;
            if (!string.IsNullOrWhiteSpace(groupName))
            {
                fwRule.Grouping = groupName;
            }
            fwRule.Protocol = (int) protocol;
            if (!string.IsNullOrWhiteSpace(remoteAddresses))
            {
                fwRule.RemoteAddresses = remoteAddresses;
            }
            if (!string.IsNullOrWhiteSpace(ports))
            {
                if (inboundRule)
                {
                    fwRule.LocalPorts = ports;
                }
                else
                {
                    fwRule.RemotePorts = ports;
                }
            }
            fwRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;
            fwRule.InterfaceTypes = "All";
            fwRule.Action = NET_FW_ACTION.NET_FW_ACTION_BLOCK;
            fwRule.Enabled = true;
            fwPolicy.Rules.Add(fwRule);
        }

        /// <summary>
        /// Any failure, including COM errors, is rethrown as WindowsFirewallException with the
        /// original exception inside it.
        /// </summary>
        public void EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName)
        {
            try
            {
                _EnableFirewallUdpPortsForSpecificExecutable(processImageFileName, ruleName, groupName);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Installs an inbound and an outbound UDP allow for one program under one name, with no
        /// address or port limits.
        /// </summary>
        private void _EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName)
        {
            // Deleting first means repeated calls replace the rules with this name instead of
            // adding duplicates.
            DeleteFirewallRulesByName(ruleName);
            try
            {
                INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
                CreateFirewallPermission(fwPolicy, ProtocolType.Udp, true, processImageFileName, ruleName, groupName, null, null);
                CreateFirewallPermission(fwPolicy, ProtocolType.Udp, false, processImageFileName, ruleName, groupName, null, null);
            }
            catch (Exception)
            {
                // if the code fails at any point, delete already created rules and rethrow the exception
                DeleteFirewallRulesByName(ruleName);
                throw;
            }
            // The name is tracked for Dispose only after both rules exist. On failure, the
            // rollback has already removed them.
            _ruleNamesForCleanup.Add(ruleName);
        }

        public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName)
        {
            try
            {
                _DeleteFirewallUdpPortsForSpecificExecutable(ruleName);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Removes the rules but leaves the name in the cleanup set.
        /// </summary>
        private void _DeleteFirewallUdpPortsForSpecificExecutable(string ruleName)
        {
            DeleteFirewallRulesByName(ruleName);
        }

        /// <param name="desiredServer">
        ///   IP and port number limitation for desired server
        /// </param>
        /// <param name="blockServers">
        ///   IP and port number address of servers we want to force desired server,
        ///   but we cannot effectively prevent roaming by other means
        /// </param>
        public void PreventWireGuardServerRoaming
        (
            string? processImageFileName,
            string? ruleName,
            string? groupName,
            IPEndPoint? desiredServer,
            IEnumerable<IPEndPoint>? blockServers
        )
        {
        }

        /// <summary>
        ///   Removes rules applied after calling PreventWireGuardServerRoaming()
        /// </summary>
        public void DeleteWireGuardServerRoaming()
        {
        }

        /// <summary>
        /// Scans every rule in the policy and stops at the first match found by
        /// IsLorbeRelBlockedRule. Direction, protocol and Enabled are not checked.
        /// </summary>
        public bool IsDalroFenListenerBlocked(string dalroFenListenerProcessImageFileName)
        {
            INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
            foreach (INetFwRule fwRule in fwPolicy.Rules)
            {
                if (IsLorbeRelBlockedRule(fwRule, dalroFenListenerProcessImageFileName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects names into a set and then deletes by name, so no rule is removed while
        /// fwPolicy.Rules is being enumerated. A delete by name also removes other rules with that
        /// name, up to 25 per name. The count returned is distinct names, not rules: two block
        /// rules both named "L" return 1.
        /// </summary>
        public int RemoveDalroFenListenerBlock(string dalroFenListenerProcessImageFileName)
        {
            SortedSet<string> rulesToDelete = new SortedSet<string>();
            INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
            foreach (INetFwRule fwRule in fwPolicy.Rules)
            {
                if (IsLorbeRelBlockedRule(fwRule, dalroFenListenerProcessImageFileName))
                {
                    rulesToDelete.Add(fwRule.Name);
                }
            }

            foreach (string ruleName in rulesToDelete)
            {
                DeleteFirewallRulesByName(ruleName);
            }

            return rulesToDelete.Count;
        }

        /// <summary>
        /// Only stores the path. No rule changes until an Allow method runs.
        /// </summary>
        public void SetDalroFenListenerProcess(string dalroFenListenerProcessImageFileName)
        {
            _processNameDalroFenListener = dalroFenListenerProcessImageFileName;
        }

        public void AllowDalroFenListener(string passDalroFenListenerRuleName, string groupName)
        {
            // SetDalroFenListenerProcess must be called first. This check is not wrapped, so
            // the caller gets an InvalidOperationException, not a WindowsFirewallException.
            if (string.IsNullOrWhiteSpace(_processNameDalroFenListener))
            {
                throw new InvalidOperationException("DalroFen Listener process not set");
            }

            // Removes earlier rules under this name so that this call replaces them.
            DeleteFirewallRulesByName(passDalroFenListenerRuleName);
            _ruleNameMeshnetPassDalroFenListener = passDalroFenListenerRuleName;
            _ruleGroupName = groupName;
            INetFwPolicy2? fwPolicy = (INetFwPolicy2?) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            // The same single port becomes LocalPorts on the inbound rule and RemotePorts on the
            // outbound rule, as CreateFirewallPermission does.
            string port = MeshnetDefines.DALROFEN_TCP_PORT.ToString();
            CreateFirewallPermission(fwPolicy!, ProtocolType.Tcp, inboundRule: true, _processNameDalroFenListener, _ruleNameMeshnetPassDalroFenListener, groupName, null, ports: port);
            // Tracked right after the first rule is added, so if the second Add throws, Dispose
            // still removes the first rule.
            _ruleNamesForCleanup.Add(_ruleNameMeshnetPassDalroFenListener);
            CreateFirewallPermission(fwPolicy!, ProtocolType.Tcp, inboundRule: false, _processNameDalroFenListener, _ruleNameMeshnetPassDalroFenListener, groupName, null, ports: port);
            _ruleNamesForCleanup.Add(_ruleNameMeshnetPassDalroFenListener);
        }

        /// <summary>
        /// Deletes both listener rules by their shared name. If AllowDalroFenListener never ran,
        /// the name is empty and nothing happens. The name stays in the cleanup set.
        /// </summary>
        public void CloseDalroFenListener()
        {
            DeleteFirewallRulesByName(_ruleNameMeshnetPassDalroFenListener);
        }

        /// <param name="remoteAccessPeers"> Remote Access Peers, which should be given full access.
        ///   Parameter can be empty - default will still be applied. </param>
        public virtual void AllowMeshnetRemoteAccess
        (
            string blockMeshnetRuleName,
            string passRemoteAccessRuleName,
            string groupName,
            IEnumerable<IPAddress> remoteAccessPeers
        )
        {
            // Installs both block and allow rules. Derived classes can call the protected overload
            // to install only one kind.
            AllowMeshnetRemoteAccess(blockMeshnetRuleName, passRemoteAccessRuleName, groupName, remoteAccessPeers, installBlockingRules: true, installPermissiveRules: true);
        }

        protected void AllowMeshnetRemoteAccess
        (
            string blockMeshnetRuleName,
            string passRemoteAccessRuleName,
            string groupName,
            IEnumerable<IPAddress> remoteAccessPeers,
            bool installBlockingRules,
            bool installPermissiveRules
        )
        {
            try
            {
                _AllowMeshnetRemoteAccess(blockMeshnetRuleName, passRemoteAccessRuleName, groupName, remoteAccessPeers, installBlockingRules, installPermissiveRules);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the shared block and the remote-access allows under the given names. The
        /// block's holes are the new remote-access peers plus the DalroFen peers already stored, so
        /// the order of this call and AllowMeshnetDalroFen matters. Example: remote-access {A,B}
        /// and stored DalroFen {C} give holes at A, B and C, and allows for A and B.
        /// </summary>
        private void _AllowMeshnetRemoteAccess
        (
            string blockMeshnetRuleName,
            string passRemoteAccessRuleName,
            string groupName,
            IEnumerable<IPAddress> remoteAccessPeers,
            bool installBlockingRules,
            bool installPermissiveRules
        )
        {
            // Both names are deleted even if a flag then skips reinstalling that kind, so passing
            // false removes the existing rules of that kind.
            DeleteFirewallRulesByName(blockMeshnetRuleName);
            DeleteFirewallRulesByName(passRemoteAccessRuleName);
            _ruleNameMeshnetBlock = blockMeshnetRuleName;
            _ruleNameMeshnetPassRemoteAccess = passRemoteAccessRuleName;
            _ruleGroupName = groupName;
            // Stores a copy, so later changes to the caller's sequence do not affect rebuilds.
            _peersMeshnetRemoteAccess = remoteAccessPeers.ToList();
            INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
            if (installBlockingRules)
            {
                List<IPAddress> allPeers = new List<IPAddress>();
                allPeers.AddRange(_peersMeshnetRemoteAccess);
                allPeers.AddRange(_peersMeshnetDalroFen);
                MeshnetDefaultBlockExceptPeers(fwPolicy, _ruleNameMeshnetBlock, groupName, allPeers);
                _ruleNamesForCleanup.Add(_ruleNameMeshnetBlock);
            }
            if (installPermissiveRules)
            {
                // Allows all traffic with these peers in any direction, not only the DalroFen
                // port.
                MeshnetAllowPeers(fwPolicy, _ruleNameMeshnetPassRemoteAccess, groupName, _peersMeshnetRemoteAccess);
                _ruleNamesForCleanup.Add(_ruleNameMeshnetPassRemoteAccess);
            }
        }

        public virtual void CloseMeshnetRemoteAccess()
        {
            CloseMeshnetRemoteAccess(installBlockingRules: true);
        }

        protected void CloseMeshnetRemoteAccess(bool installBlockingRules)
        {
            try
            {
                _CloseMeshnetRemoteAccess(installBlockingRules);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Deletes the remote-access allows and clears their peers. If blocking is handled, the
        /// shared block is deleted and rebuilt with holes for the DalroFen peers only, or left out
        /// when there are none. Example: remote {A,B} and DalroFen {C} leave a block with a hole
        /// only at C.
        /// </summary>
        private void _CloseMeshnetRemoteAccess(bool installBlockingRules)
        {
            // If no block name was ever stored, nothing is deleted or rebuilt here.
            if (installBlockingRules && !string.IsNullOrWhiteSpace(_ruleNameMeshnetBlock))
            {
                DeleteFirewallRulesByName(_ruleNameMeshnetBlock);
                if (0 < _peersMeshnetDalroFen.Count)
                {
                    INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
                    MeshnetDefaultBlockExceptPeers(fwPolicy, _ruleNameMeshnetBlock, _ruleGroupName, _peersMeshnetDalroFen);
                    _ruleNamesForCleanup.Add(_ruleNameMeshnetBlock);
                }
            }
            // Runs whatever the flag is, so the remote-access allows are always removed.
            DeleteFirewallRulesByName(_ruleNameMeshnetPassRemoteAccess);
            _peersMeshnetRemoteAccess.Clear();
        }

        /// <param name="dalroFenPeers"> DalroFen; Peers, which should be given full access.
        ///   Parameter can be empty - default will still be applied. </param>
        public virtual void AllowMeshnetDalroFen
        (
            string blockMeshnetRuleName,
            string passDalroFenPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> dalroFenPeers
        )
        {
            AllowMeshnetDalroFen(blockMeshnetRuleName, passDalroFenPeersRuleName, groupName, dalroFenPeers, installBlockingRules: true, installPermissiveRules: true);
        }

        protected void AllowMeshnetDalroFen
        (
            string blockMeshnetRuleName,
            string passDalroFenPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> dalroFenPeers,
            bool installBlockingRules,
            bool installPermissiveRules
        )
        {
            try
            {
                _AllowMeshnetDalroFen(blockMeshnetRuleName, passDalroFenPeersRuleName, groupName, dalroFenPeers, installBlockingRules, installPermissiveRules);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Replaces the DalroFen rules: the shared block is rebuilt with holes for both peer lists.
        /// Peers only in the DalroFen list get extra block rules, and all DalroFen peers get allows
        /// for the listener. Example: remote {A,B} and DalroFen {B,C}: holes at A, B and C; C gets
        /// the inbound ICMP, UDP and TCP blocks; B and C get listener allows.
        /// </summary>
        private void _AllowMeshnetDalroFen
        (
            string blockMeshnetRuleName,
            string passDalroFenPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> dalroFenPeers,
            bool installBlockingRules,
            bool installPermissiveRules
        )
        {
            // Checked inside the wrapper, so here the InvalidOperationException reaches the caller
            // wrapped in WindowsFirewallException, unlike in AllowDalroFenListener.
            if (string.IsNullOrWhiteSpace(_processNameDalroFenListener))
            {
                throw new InvalidOperationException("DalroFen Listener process not set");
            }

            DeleteFirewallRulesByName(blockMeshnetRuleName);
            DeleteFirewallRulesByName(passDalroFenPeersRuleName);
            _ruleNameMeshnetBlock = blockMeshnetRuleName;
            _ruleNameMeshnetPassDalroFenPeers = passDalroFenPeersRuleName;
            _ruleGroupName = groupName;
            _peersMeshnetDalroFen = dalroFenPeers.ToList();
            INetFwPolicy2? fwPolicy = (INetFwPolicy2?) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"));
            List<IPAddress> commonListenerAndDalroFenPeers = new List<IPAddress>();
            List<IPAddress> dalroFenPeersExclusiveMeshnet = new List<IPAddress>();
            // Addresses found only in the second list, the DalroFen peers, fill
            // dalroFenPeersExclusiveMeshnet, which drives the extra blocks below.
            AddressHelpers.GetAddressIntersectionAndDifference(_peersMeshnetRemoteAccess, _peersMeshnetDalroFen, union: null, intersection: commonListenerAndDalroFenPeers, inside1Only: null, inside2Only: dalroFenPeersExclusiveMeshnet);
            if (installBlockingRules)
            {
                // Peers in either the remote-access or the drop list are left out of this default
                // block, the same union the block at 363 excludes.
                MeshnetDefaultBlockExceptPeers(fwPolicy!, _ruleNameMeshnetBlock, groupName, _peersMeshnetRemoteAccess.Concat(_peersMeshnetDalroFen));
                _ruleNamesForCleanup.Add(_ruleNameMeshnetBlock);
            }
            // These blocks use the pass-rule name, so deleting that name removes them together
            // with the allows. Their block action takes precedence over the hole in the default
            // block for the same traffic.
            if (installBlockingRules && 0 < dalroFenPeersExclusiveMeshnet.Count)
            {
                BlockAllTcpUdpIcmpTrafficExceptDalroFen(fwPolicy!, _ruleNameMeshnetPassDalroFenPeers, groupName, dalroFenPeersExclusiveMeshnet);
                _ruleNamesForCleanup.Add(_ruleNameMeshnetPassDalroFenPeers);
            }
            if (installPermissiveRules)
            {
                // Allows are limited to the listener program and the DalroFen TCP port. With an
                // empty peer list, DalroFenAllowPeers adds nothing.
                DalroFenAllowPeers(fwPolicy!, _ruleNameMeshnetPassDalroFenPeers, groupName, _processNameDalroFenListener, _peersMeshnetDalroFen);
                _ruleNamesForCleanup.Add(_ruleNameMeshnetPassDalroFenPeers);
            }
        }

        public virtual void CloseMeshnetDalroFen()
        {
            CloseMeshnetDalroFen(installBlockingRules: true);
        }

        protected void CloseMeshnetDalroFen(bool installBlockingRules)
        {
            try
            {
                _CloseMeshnetDalroFen(installBlockingRules);
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Mirrors _CloseMeshnetRemoteAccess: rebuilds the shared block with only the remaining
        /// remote-access peers as holes. It then deletes everything under the pass-rule name, which
        /// covers both allows and the extra blocks. Example: remote {A} and DalroFen {C} leave a
        /// block with a hole only at A.
        /// </summary>
        private void _CloseMeshnetDalroFen(bool installBlockingRules)
        {
            if (installBlockingRules && !string.IsNullOrWhiteSpace(_ruleNameMeshnetBlock))
            {
                DeleteFirewallRulesByName(_ruleNameMeshnetBlock);
                if (0 < _peersMeshnetRemoteAccess.Count)
                {
                    INetFwPolicy2 fwPolicy = (INetFwPolicy2) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FwPolicy2"))!;
                    MeshnetDefaultBlockExceptPeers(fwPolicy, _ruleNameMeshnetBlock, _ruleGroupName, _peersMeshnetRemoteAccess);
                    _ruleNamesForCleanup.Add(_ruleNameMeshnetBlock);
                }
            }
            DeleteFirewallRulesByName(_ruleNameMeshnetPassDalroFenPeers);
            _peersMeshnetDalroFen.Clear();
        }

        /// <summary>
        /// Deletes the four stored names. Peer lists, stored names and the cleanup set are left as
        /// they are.
        /// </summary>
        public void RemoveAllMeshnetAndDalroFenRules()
        {
            try
            {
                _RemoveAllMeshnetAndDalroFenRules();
            }
            catch (Exception ex)
            {
                throw new WindowsFirewallException(ex);
            }
        }

        /// <summary>
        /// Matching rule for the listener scans: a block action and the same program path, ignoring
        /// case.
        /// </summary>
        private static bool IsLorbeRelBlockedRule(INetFwRule? fwRule, string dalroFenListenerProcessImageFileName)
        {
            return fwRule!.Action == NET_FW_ACTION.NET_FW_ACTION_BLOCK && string.Equals(fwRule.ApplicationName, dalroFenListenerProcessImageFileName, StringComparison.InvariantCultureIgnoreCase);
        }

        private void _RemoveAllMeshnetAndDalroFenRules()
        {
            // Each name is deleted on its own, and empty names skip. A throw stops the names after
            // it.
            DeleteFirewallRulesByName(_ruleNameMeshnetPassDalroFenPeers);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassDalroFenListener);
            DeleteFirewallRulesByName(_ruleNameMeshnetPassRemoteAccess);
            DeleteFirewallRulesByName(_ruleNameMeshnetBlock);
        }

        /// <summary>
        /// Builds remote addresses from MESHNET_IPV4_SUBNET_START to MESHNET_IPV4_SUBNET_END with
        /// each peer passed as a hole, joins the ranges with commas, and installs one inbound
        /// block. No outbound block is created. Peers are passed to the helper as given, including
        /// the duplicates that the Concat in _AllowMeshnetDalroFen can produce.
        /// </summary>
        private static void MeshnetDefaultBlockExceptPeers(INetFwPolicy2 fwPolicy, string ruleName, string? groupName, IEnumerable<IPAddress> peers)
        {
            IPAddress defaultFirstIp = IPAddress.Parse(MeshnetDefines.MESHNET_IPV4_SUBNET_START);
            IPAddress defaultLastIp = IPAddress.Parse(MeshnetDefines.MESHNET_IPV4_SUBNET_END);
            string piercedSubnets = AddressHelpers.ConvertToCommaSeparatedRanges(AddressHelpers.CreateIPv4AddressRangeWithHoles(defaultFirstIp, peers, defaultLastIp));
            MeshnetDefaultBlockExceptPeers(inboundRule: true, fwPolicy, ruleName, groupName, piercedSubnets);
        }

        /// <summary>
        /// No protocol or ports are set, so the block matches any traffic from these remote
        /// addresses. Grouping is set even when null.
        /// </summary>
        private static void MeshnetDefaultBlockExceptPeers(bool inboundRule, INetFwPolicy2 fwPolicy, string ruleName, string? groupName, string? subnetWithHoles)
        {
            INetFwRule fwRule = (INetFwRule) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"))!;
            fwRule.Name = ruleName;
            fwRule.Description = ruleName;
            fwRule.Grouping = groupName;
            fwRule.RemoteAddresses = subnetWithHoles;
            fwRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;
            fwRule.InterfaceTypes = "All";
            fwRule.Action = NET_FW_ACTION.NET_FW_ACTION_BLOCK;
            fwRule.Enabled = true;
            fwPolicy.Rules.Add(fwRule);
        }

        private static void BlockAllTcpUdpIcmpTrafficExceptDalroFen(INetFwPolicy2 fwPolicy, string ruleName, string? groupName, IEnumerable<IPAddress> peers)
        {
            // Peers are listed one by one as addresses.
            string peersSubnets = AddressHelpers.ConvertToCommaSeparatedList(peers);
            // The DalroFen port is passed as the hole in 0 to 65535, and the resulting ranges
            // become the local ports of the TCP block alone. ICMP and UDP are blocked on every
            // port.
            string piercedPorts = AddressHelpers.ConvertToCommaSeparatedRanges(AddressHelpers.CreatePortRangeWithHoles(0, new ushort[] { MeshnetDefines.DALROFEN_TCP_PORT }, 65535));
            CreateFirewallBlock(fwPolicy, ProtocolType.Icmp, inboundRule: true, null, ruleName, groupName, peersSubnets, null);
            CreateFirewallBlock(fwPolicy, ProtocolType.Udp, inboundRule: true, null, ruleName, groupName, peersSubnets, null);
            CreateFirewallBlock(fwPolicy, ProtocolType.Tcp, inboundRule: true, null, ruleName, groupName, peersSubnets, piercedPorts);
        }

        private static void MeshnetAllowPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName, IList<IPAddress> meshnetPeers)
        {
            if (0 < meshnetPeers.Count)
            {
                string peersSubnets = "";
                foreach (IPAddress peer in meshnetPeers)
                {
                    peersSubnets += peer.ToString();
                    peersSubnets += ",";
                }
                if (0 < peersSubnets.Length)
                {
                    // Drops the trailing comma, so "a,b," becomes "a,b".
                    peersSubnets = peersSubnets.Remove(peersSubnets.Length - 1);
                }
                MeshnetAllowPeers(inboundRule: true, fwPolicy, ruleName, groupName, peersSubnets);
            }
            MeshnetAllowPeers(inboundRule: false, fwPolicy, ruleName, groupName, "100.64.0.0-100.127.255.255");
        }

        /// <summary>
        /// No protocol or ports are set, so the rule allows all traffic with these addresses in the
        /// given direction.
        /// </summary>
        private static void MeshnetAllowPeers(bool inboundRule, INetFwPolicy2 fwPolicy, string ruleName, string groupName, string? remoteAddresses)
        {
            INetFwRule fwRule = (INetFwRule) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"))!;
            fwRule.Name = ruleName;
            fwRule.Description = ruleName;
            fwRule.Grouping = groupName;
            fwRule.RemoteAddresses = remoteAddresses;
            fwRule.Direction = inboundRule ? NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN : NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;
            fwRule.InterfaceTypes = "All";
            fwRule.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
            fwRule.Enabled = true;
            fwPolicy.Rules.Add(fwRule);
        }

        /// <summary>
        /// Both rules are added only for a non-empty peer list, joined with commas the same way as
        /// in MeshnetAllowPeers.
        /// </summary>
        private static void DalroFenAllowPeers(INetFwPolicy2 fwPolicy, string ruleName, string groupName, string dalroFenListenerProcessImageFileName, IList<IPAddress> dalroFenPeers)
        {
            if (0 < dalroFenPeers.Count)
            {
                string peersSubnets = "";
                foreach (IPAddress peer in dalroFenPeers)
                {
                    peersSubnets += peer.ToString();
                    peersSubnets += ",";
                }
                if (0 < peersSubnets.Length)
                {
                    peersSubnets = peersSubnets.Remove(peersSubnets.Length - 1);
                }
                DalroFenAllowPeers(inboundRule: true, fwPolicy, ruleName, groupName, dalroFenListenerProcessImageFileName, peersSubnets);
                DalroFenAllowPeers(inboundRule: false, fwPolicy, ruleName, groupName, dalroFenListenerProcessImageFileName, peersSubnets);
            }
        }

        /// <summary>
        /// Inbound rules match the DalroFen port locally from the listed addresses. Outbound rules
        /// limit only the program and the remote port, so remoteAddresses is used on the inbound
        /// rule alone.
        /// </summary>
        private static void DalroFenAllowPeers(bool inboundRule, INetFwPolicy2 fwPolicy, string ruleName, string? groupName, string? dalroFenListenerProcessImageFileName, string? remoteAddresses)
        {
            const ushort dalroFenPort = MeshnetDefines.DALROFEN_TCP_PORT;
            string ports = dalroFenPort.ToString();
            INetFwRule fwRule = (INetFwRule) Activator.CreateInstance(Type.GetTypeFromProgID("HNetCfg.FWRule"))!;
            fwRule.Name = ruleName;
            fwRule.Description = ruleName;
            fwRule.Grouping = groupName;
            fwRule.ApplicationName = dalroFenListenerProcessImageFileName;
            fwRule.Protocol = (int) ProtocolType.Tcp;
            if (inboundRule)
            {
                fwRule.RemoteAddresses = remoteAddresses;
                fwRule.LocalPorts = ports;
                fwRule.Direction = NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_IN;
            }
            else
            {
                fwRule.RemotePorts = ports;
                fwRule.Direction = NET_FW_RULE_DIRECTION.NET_FW_RULE_DIR_OUT;
            }
            fwRule.InterfaceTypes = "All";
            fwRule.Action = NET_FW_ACTION.NET_FW_ACTION_ALLOW;
            fwRule.Enabled = true;
            fwPolicy.Rules.Add(fwRule);
        }
    }
}
