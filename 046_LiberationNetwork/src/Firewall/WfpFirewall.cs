/*
 * Manages Windows Filtering Platform filters through one FilteringEngine that the constructor
 * clears and initializes. Each public method makes its changes inside one engine transaction and
 * calls Success as its last step. Every filter added is recorded as an IWFPRuleIdentifier in a
 * list kept per rule set, and removal deletes the filters by the keys in that list. There are
 * three groups of filters: UDP rules for a given executable, per-endpoint rules for the WireGuard
 * server, and meshnet and DalroFen rules. The meshnet and DalroFen rules share one block filter
 * and read names and the listener path stored in fields by earlier calls.
 */
using Liberation.Network.Firewall.WFP;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Vanara.PInvoke;

namespace Liberation.Network.Firewall
{
    /// <summary>
    /// Keeps every filter it adds in private lists, so only filters created through this instance
    /// can be deleted by the Delete and Close methods.
    /// </summary>
    public class WfpFirewall : IFirewall, IDisposable
    {
        /// <summary>
        /// Handed to the engine at construction; Dispose builds its own WFPIdentifiers instead of
        /// reusing this one.
        /// </summary>
        private readonly IWFPIdentifiers _wfpIdentifiers;
        /// <summary>
        /// Every filter add, delete and transaction goes through this one engine.
        /// </summary>
        private readonly FilteringEngine _wfpEngine;
        /// <summary>
        /// Makes Dispose idempotent: the second and later calls return at once.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Holds both the inbound and outbound filter of every
        /// EnableFirewallUdpPortsForSpecificExecutable call, tagged by rule name so they can be
        /// removed per name.
        /// </summary>
        private readonly IList<IWFPRuleIdentifier> _rulesUdpExecutables = new List<IWFPRuleIdentifier>();
        // this executable can't connect to this server
        private readonly IList<IWFPRuleIdentifier> _rulesWireGuardRoaming = new List<IWFPRuleIdentifier>();

        // shared group name
        private string _ruleGroupName = "";

        /// <summary>
        /// Replaced on each AllowMeshnetRemoteAccess call; CloseMeshnetRemoteAccess deletes the
        /// filters but leaves this list as it was.
        /// </summary>
        private List<IPAddress> _peersMeshnetRemoteAccess = new List<IPAddress>();
        /// <summary>
        /// Replaced on each AllowMeshnetDalroFen call and not cleared when its filters are closed.
        /// </summary>
        private List<IPAddress> _peersMeshnetDalroFen = new List<IPAddress>();

        /// <summary>
        /// These names are stored by the Allow methods and read by the private helpers when they
        /// create identifiers, so they must be set before a helper runs.
        /// </summary>
        private string _ruleNameMeshnetBlock = "";
        private string _ruleNameMeshnetPassRemoteAccess = "";
        private string _ruleNameMeshnetPassDalroFenPeers = "";

        /// <summary>
        /// The block list is written by both meshnet Allow methods; each deletes its contents
        /// before adding, so it holds at most one filter.
        /// </summary>
        private List<IWFPRuleIdentifier> _ruleIdsMeshnetBlock = new List<IWFPRuleIdentifier>();
        private List<IWFPRuleIdentifier> _ruleIdsMeshnetPassRemoteAccess = new List<IWFPRuleIdentifier>();
        private List<IWFPRuleIdentifier> _ruleIdsMeshnetPassDalroFenPeers = new List<IWFPRuleIdentifier>();

        private string _ruleNameMeshnetPassDalroFenListener = "";
        private List<IWFPRuleIdentifier> _ruleIdsMeshnetPassDalroFenListener = new List<IWFPRuleIdentifier>();
        /// <summary>
        /// Set only by SetDalroFenListenerProcess; both DalroFen Allow methods throw while it is
        /// null or whitespace.
        /// </summary>
        private string _processNameDalroFenListener = "";

        /// <summary>
        /// Clear runs before Initialize, so the engine is set up after anything Clear removes is
        /// gone.
        /// </summary>
        public WfpFirewall()
        {
            _wfpIdentifiers = new WFPIdentifiers();
            _wfpEngine = new FilteringEngine(_wfpIdentifiers, false);

            _wfpEngine.Clear();
            _wfpEngine.Initialize();
        }

        /// <summary>
        /// The finalizer reaches the same cleanup as Dispose, so the engine is cleared even if
        /// Dispose is never called.
        /// </summary>
        ~WfpFirewall() => Dispose(false);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted: both paths do the same work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            try
            {
                // Opens a separate engine just to call Clear, then disposes it at the end of the
                // using block.
                using (var wfpEngine = new FilteringEngine(new WFPIdentifiers(), false))
                {
                    wfpEngine.Clear();
                }
            }
            catch (Exception) { }

            _disposed = true;
        }

        // shared
        private void DeleteFilters(IList<IWFPRuleIdentifier> ruleIdentifiers)
        {
            // Deletes every filter in the list, then empties the list so a later Allow call starts
            // from nothing.
            foreach (var id in ruleIdentifiers) _wfpEngine.DeleteFilter(id.filterKey);
            ruleIdentifiers.Clear();
        }

        // shared
        private void DeleteFiltersByName(IList<IWFPRuleIdentifier> ruleIdentifiers, string ruleName)
        {
            // ToArray takes a snapshot because Remove changes the list inside the loop;
            // enumerating the list directly would throw. Every entry with a matching name is
            // removed, so two calls with the same name have all four filters deleted at once.
            foreach (var id in ruleIdentifiers.Where(ruleId => ruleId.name == ruleName).ToArray())
            {
                _wfpEngine.DeleteFilter(id.filterKey);
                ruleIdentifiers.Remove(id);
            }
        }

        // let this app open a port even if behind VPN
        public void EnableFirewallUdpPortsForSpecificExecutable(
            string processImageFileName,
            string ruleName,
            string groupName
        )
        {
            // Adds an inbound and an outbound IPv4 UDP filter limited to the executable path; the
            // second argument is true here, as for the meshnet pass filters. Repeated calls add
            // new pairs without removing earlier ones.
            using (var tr = _wfpEngine.BeginTransaction())
            {
                var in0 = new WFPRuleIdentifier(ruleName);
                _wfpEngine.AddFilterInV4(
                    in0,
                    true,
                    protocol: new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                    applicationPaths: new[] { processImageFileName }
                );

                _rulesUdpExecutables.Add(in0);

                var out0 = new WFPRuleIdentifier(ruleName);
                _wfpEngine.AddFilterOutV4(
                    out0,
                    true,
                    protocol: new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                    applicationPaths: new[] { processImageFileName }
                );

                _rulesUdpExecutables.Add(out0);

                tr.Success();
            }
        }

        /// <summary>
        /// Removes only the UDP filters whose identifier carries this rule name; an unknown name
        /// deletes nothing.
        /// </summary>
        public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName)
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFiltersByName(_rulesUdpExecutables, ruleName);
                tr.Success();
            }
        }

        // block executable to prevent Wire Guard from connecting to some server
        public void PreventWireGuardServerRoaming(
            string processImageFileName,
            string ruleName,
            string groupName,
            IPEndPoint desiredServer,
            IEnumerable<IPEndPoint> blockServers
        )
        {
            // Previous roaming filters are deleted first, so only the set from the latest call
            // stays in place. With three block servers, one of them equal to desiredServer, the
            // loop adds 2 × 2 filters and the final two give 6 in total. An empty blockServers
            // gives just the two desiredServer filters.
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_rulesWireGuardRoaming);

                foreach (var blockServer in blockServers)
                {
                    // Entries equal to desiredServer by address and port get no filter pair from this loop.
                    if (Equals(blockServer, desiredServer)) continue;

                    var allow0 = new WFPRuleIdentifier(ruleName);
                    // The second argument is false here, as in MeshnetDefaultBlock. The fourth
                    // picks IPv6 when the endpoint is InterNetworkV6, so each endpoint gets
                    // filters of its own address family. The remote condition is the address and
                    // port as strings.
                    _wfpEngine.AddFilter(
                        allow0,
                        false,
                        false,
                        System.Net.Sockets.AddressFamily.InterNetworkV6 == blockServer.AddressFamily,
                        new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                        null,
                        new[] { blockServer.Address.ToString(), $"{blockServer.Port}" },
                        new[] { processImageFileName }
                    );
                    _rulesWireGuardRoaming.Add(allow0);

                    var allow1 = new WFPRuleIdentifier(ruleName);
                    // Differs from the filter above only in the third argument, so each blocked
                    // endpoint is covered by a pair.
                    _wfpEngine.AddFilter(
                        allow1,
                        false,
                        true,
                        System.Net.Sockets.AddressFamily.InterNetworkV6 == blockServer.AddressFamily,
                        new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                        null,
                        new[] { blockServer.Address.ToString(), $"{blockServer.Port}" },
                        new[] { processImageFileName }
                    );
                    _rulesWireGuardRoaming.Add(allow1);
                }

                var pass0 = new WFPRuleIdentifier(ruleName);
                // The desiredServer pair uses true as the second argument, as the pass filters
                // elsewhere do, with the same per-family and address/port handling.
                _wfpEngine.AddFilter(
                    pass0,
                    true,
                    false,
                    System.Net.Sockets.AddressFamily.InterNetworkV6 == desiredServer.AddressFamily,
                    new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                    null,
                    new[] { desiredServer.Address.ToString(), $"{desiredServer.Port}" },
                    new[] { processImageFileName }
                );
                _rulesWireGuardRoaming.Add(pass0);

                var pass1 = new WFPRuleIdentifier(ruleName);
                _wfpEngine.AddFilter(
                    pass1,
                    true,
                    true,
                    System.Net.Sockets.AddressFamily.InterNetworkV6 == desiredServer.AddressFamily,
                    new[] { Ws2_32.IPPROTO.IPPROTO_UDP },
                    null,
                    new[] { desiredServer.Address.ToString(), $"{desiredServer.Port}" },
                    new[] { processImageFileName }
                );
                _rulesWireGuardRoaming.Add(pass1);

                tr.Success();
            }
        }

        /// <summary>
        /// Removes every roaming filter, whatever rule name it was created with.
        /// </summary>
        public void DeleteWireGuardServerRoaming()
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_rulesWireGuardRoaming);
                tr.Success();
            }
        }

        public bool IsDalroFenListenerBlocked(string dalroFenListenerProcessImageFileName) => false;

        public int RemoveDalroFenListenerBlock(string dalroFenListenerProcessImageFileName) => 0;

        // WFP
        public void SetDalroFenListenerProcess(string dalroFenListenerProcessImageFileName)
        {
            _processNameDalroFenListener = dalroFenListenerProcessImageFileName;
        }

        // WFP
        public void AllowDalroFenListener(string passDalroFenListenerRuleName, string groupName)
        {
            // SetDalroFenListenerProcess must be called first. The check runs before any
            // transaction opens, so a failed call changes no filters.
            if (string.IsNullOrWhiteSpace(_processNameDalroFenListener))
                throw new InvalidOperationException("DalroFen Listener process not set");

            using (var tr = _wfpEngine.BeginTransaction())
            {
                // Replaces any earlier listener filters, so repeated calls leave a single pair.
                DeleteFilters(_ruleIdsMeshnetPassDalroFenListener);

                // The name must be stored before DalroFenAllowListener runs, because that helper
                // builds its identifiers from this field.
                _ruleNameMeshnetPassDalroFenListener = passDalroFenListenerRuleName;
                _ruleGroupName = groupName;
                DalroFenAllowListener();

                tr.Success();
            }
        }

        // WFP
        public void CloseDalroFenListener()
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_ruleIdsMeshnetPassDalroFenListener);
                tr.Success();
            }
        }

        // WFP
        public void AllowMeshnetRemoteAccess(
            string blockMeshnetRuleName,
            string passRemoteAccessRuleName,
            string groupName,
            IEnumerable<IPAddress> remoteAccessPeers
        )
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                // Only the block filter and the remote-access pass filters are removed; DalroFen
                // peer and listener filters are left in place.
                DeleteFilters(_ruleIdsMeshnetBlock);
                DeleteFilters(_ruleIdsMeshnetPassRemoteAccess);

                _ruleNameMeshnetBlock = blockMeshnetRuleName;
                _ruleNameMeshnetPassRemoteAccess = passRemoteAccessRuleName;
                _ruleGroupName = groupName;

                // The block filter is shared with AllowMeshnetDalroFen. Both delete and re-add
                // it, so only one copy exists, and closing either pass set leaves it in place.
                // Only RemoveAllMeshnetAndDalroFenRules deletes it for good.
                MeshnetDefaultBlock();

                // ToList enumerates the caller's sequence once and keeps a copy. With no peers
                // only the block filter is added.
                _peersMeshnetRemoteAccess = remoteAccessPeers.ToList();
                MeshnetAllowPeers(_peersMeshnetRemoteAccess);

                tr.Success();
            }
        }

        // WFP
        public void CloseMeshnetRemoteAccess()
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_ruleIdsMeshnetPassRemoteAccess);
                tr.Success();
            }
        }

        /// <summary>
        /// Works like AllowMeshnetRemoteAccess but for DalroFen peers. It deletes and re-adds the
        /// shared block filter, and leaves the remote-access pass filters in place.
        /// </summary>
        public void AllowMeshnetDalroFen(
            string blockMeshnetRuleName,
            string passDalroFenPeersRuleName,
            string groupName,
            IEnumerable<IPAddress> dalroFenPeers
        )
        {
            // Same precondition as AllowDalroFenListener: the listener executable must be set
            // before peers can be allowed.
            if (string.IsNullOrWhiteSpace(_processNameDalroFenListener))
                throw new InvalidOperationException("DalroFen Listener process not set");

            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_ruleIdsMeshnetBlock);
                DeleteFilters(_ruleIdsMeshnetPassDalroFenPeers);

                _ruleNameMeshnetBlock = blockMeshnetRuleName;
                _ruleNameMeshnetPassDalroFenPeers = passDalroFenPeersRuleName;
                _ruleGroupName = groupName;

                MeshnetDefaultBlock();

                // The peer list is stored and then turned into at most two TCP filters tied to the
                // listener executable.
                _peersMeshnetDalroFen = dalroFenPeers.ToList();
                DalroFenAllowPeers(_peersMeshnetDalroFen);

                tr.Success();
            }
        }

        /// <summary>
        /// Deletes the DalroFen peer filters only; the block filter and the stored peer list
        /// remain.
        /// </summary>
        public void CloseMeshnetDalroFen()
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_ruleIdsMeshnetPassDalroFenPeers);
                tr.Success();
            }
        }

        /// <summary>
        /// Pass filters are deleted before the block filter. Stored names, peers and the listener
        /// path are kept, so a later Allow call still finds the listener path set.
        /// </summary>
        public void RemoveAllMeshnetAndDalroFenRules()
        {
            using (var tr = _wfpEngine.BeginTransaction())
            {
                DeleteFilters(_ruleIdsMeshnetPassDalroFenListener);
                DeleteFilters(_ruleIdsMeshnetPassDalroFenPeers);
                DeleteFilters(_ruleIdsMeshnetPassRemoteAccess);
                DeleteFilters(_ruleIdsMeshnetBlock);
                tr.Success();
            }
        }

        /// <summary>
        /// Adds one inbound IPv4 filter for the meshnet subnet with false as the second argument.
        /// Callers must delete _ruleIdsMeshnetBlock first, or a second block filter would be
        /// recorded.
        /// </summary>
        private void MeshnetDefaultBlock()
        {
            var block0 = new WFPRuleIdentifier(_ruleNameMeshnetBlock);
            _wfpEngine.AddFilterInV4(
                block0,
                false,
                remoteAddresses: new[] { MeshnetDefines.MESHNET_IPV4_SUBNET_WITH_MASK }
            );

            _ruleIdsMeshnetBlock.Add(block0);
        }

        // allow Meshnet traffic for devices that have remote access enabled
        private void MeshnetAllowPeers(IEnumerable<IPAddress> peers)
        {
            // All peers go into one filter per direction: three peers give two filters, each
            // listing three addresses. No peers give no filters.
            var peerAddresses = AddressHelpers.ConvertToStrings(peers).ToArray();

            if (peerAddresses.Length > 0)
            {
                var in0 = new WFPRuleIdentifier(_ruleNameMeshnetPassRemoteAccess);
                _wfpEngine.AddFilterInV4(
                    in0,
                    true,
                    remoteAddresses: peerAddresses
                );
                _ruleIdsMeshnetPassRemoteAccess.Add(in0);

                var out0 = new WFPRuleIdentifier(_ruleNameMeshnetPassRemoteAccess);
                _wfpEngine.AddFilterOutV4(
                    out0,
                    true,
                    remoteAddresses: peerAddresses
                );
                _ruleIdsMeshnetPassRemoteAccess.Add(out0);
            }
        }

        // allow DalroFen listener (server) to be accessible from DalroFen peers
        private void DalroFenAllowListener()
        {
            // The port is formatted as the string "49111". DalroFenAllowPeers uses the same port.
            var port = MeshnetDefines.DALROFEN_TCP_PORT;
            // The port is used as a string, because the filter conditions take strings.
            var dalroFenPort = $"{port}";

            // The public caller already throws for an empty path; this check means no filter is
            // added here in that case.
            if (!string.IsNullOrWhiteSpace(_processNameDalroFenListener))
            {
                var in0 = new WFPRuleIdentifier(_ruleNameMeshnetPassDalroFenListener);
                // Passes the port positionally and null where DalroFenAllowPeers passes peer
                // addresses, so no peer list is given for this inbound filter.
                _wfpEngine.AddFilterInV4(
                    in0,
                    true,
                    new[] { Ws2_32.IPPROTO.IPPROTO_TCP },
                    new[] { dalroFenPort },
                    null,
                    new[] { _processNameDalroFenListener }
                );
                _ruleIdsMeshnetPassDalroFenListener.Add(in0);

                // The outbound filter of the pair, recorded in the same list so
                // CloseDalroFenListener deletes both.
                var out0 = new WFPRuleIdentifier(_ruleNameMeshnetPassDalroFenListener);
                _wfpEngine.AddFilterOutV4(
                    out0,
                    true,
                    protocol: new[] { Ws2_32.IPPROTO.IPPROTO_TCP },
                    remoteAddresses: new[] { dalroFenPort },
                    applicationPaths: new[] { _processNameDalroFenListener }
                );
                _ruleIdsMeshnetPassDalroFenListener.Add(out0);
            }
        }

        // allow DalroFen peers to access the listener
        private void DalroFenAllowPeers(IEnumerable<IPAddress> peers)
        {
            // Uses the same port constant as DalroFenAllowListener, formatted the same way.
            var port = MeshnetDefines.DALROFEN_TCP_PORT;
            var dalroFenPort = $"{port}";
            var peerAddresses = AddressHelpers.ConvertToStrings(peers).ToArray();

            if (peerAddresses.Length > 0)
            {
                var in0 = new WFPRuleIdentifier(_ruleNameMeshnetPassDalroFenPeers);
                // Inbound filter limited at once to TCP, the port, the listed peer addresses and
                // the listener executable.
                _wfpEngine.AddFilterInV4(
                    in0,
                    true,
                    new[] { Ws2_32.IPPROTO.IPPROTO_TCP },
                    new[] { dalroFenPort },
                    peerAddresses,
                    new[] { _processNameDalroFenListener } // to be safe let's bind to a specific executable
                );
                _ruleIdsMeshnetPassDalroFenPeers.Add(in0);

                // The outbound filter is created with the rule name for DalroFen peers, so
                // CloseMeshnetDalroFen deletes it together with the inbound one.
                var out0 = new WFPRuleIdentifier(_ruleNameMeshnetPassDalroFenPeers);
                _wfpEngine.AddFilterOutV4(
                    out0,
                    true,
                    protocol: new[] { Ws2_32.IPPROTO.IPPROTO_TCP },
                    remoteAddresses: new[] { dalroFenPort },
                    applicationPaths: new[] { _processNameDalroFenListener } // to be safe let's bind to a specific executable
                );
                _ruleIdsMeshnetPassDalroFenPeers.Add(out0);
            }
        }
    }
}
