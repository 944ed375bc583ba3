/*
 * Sends each firewall operation to every firewall back end chosen at construction, so a caller
 * makes one call and each configured back end applies it in turn. The constructor fills the list
 * from three flags: at most one Windows Firewall variant first, then optionally the WFP one,
 * giving zero, one or two back ends in that order. Nearly every operation catches a back end's
 * exception, adds it to the caller's list and goes on to the next back end, so one failure does
 * not skip the rest. Query methods combine the back ends' answers, and Dispose releases and clears
 * them.
 */
using System;
using System.Collections.Generic;

using System.Net;

namespace Liberation.Network.Firewall
{
    public class FirewallManagement : IFirewallManagement, IDisposable
    {
        /// <summary>
        /// Back ends in insertion order, which is the order every operation visits them. If both
        /// use flags are false it stays empty, and every call then does nothing, with the queries
        /// returning false and 0.
        /// </summary>
        private readonly IList<IFirewall> _proxy = new List<IFirewall>();

        public FirewallManagement(bool useWindowsFirewall = true, bool windowsFirewallPermissionsOnly = true, bool useWfpFirewall = true)
        {
            if (useWindowsFirewall)
            {
                // This flag is read only when useWindowsFirewall is true, and it picks exactly one
                // of the two Windows variants, so they never both run.
                if (windowsFirewallPermissionsOnly)
                {
                    _proxy.Add(new WindowsFirewallPermissionsOnly());
                }
                else
                {
                    _proxy.Add(new WindowsFirewall());
                }
            }
            
            if (useWfpFirewall)
            {
                _proxy.Add(new WfpFirewall());
            }
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~FirewallManagement()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The back ends are already disposed and the list cleared, so the finalizer has
            // nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not read, so both paths dispose the back ends the same way.
        /// Clearing the list makes a second call a no-op, and every later operation finds no back
        /// ends. No exception is caught here: if one back end throws, the ones after it are not
        /// disposed and the list is not cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            foreach (var firewall in _proxy)
            {
                firewall.Dispose();
            }

            _proxy.Clear();
        }

        /// <summary>
        /// The caller owns the exceptions list and checks it afterwards; Add is called on it
        /// whenever a back end throws, so it must not be null in that case. The same pattern holds
        /// for the operations below that take such a list.
        /// </summary>
        public void EnableFirewallUdpPortsForSpecificExecutable(string processImageFileName, string ruleName, string groupName, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.EnableFirewallUdpPortsForSpecificExecutable(processImageFileName, ruleName, groupName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void DeleteFirewallUdpPortsForSpecificExecutable(string ruleName, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.DeleteFirewallUdpPortsForSpecificExecutable(ruleName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void PreventWireGuardServerRoaming(string processImageFileName, string ruleName, string groupName, IPEndPoint desiredServer, IEnumerable<IPEndPoint> blockServers, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.PreventWireGuardServerRoaming(processImageFileName, ruleName, groupName, desiredServer, blockServers);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void DeleteWireGuardServerRoaming(IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.DeleteWireGuardServerRoaming();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void AllowMeshnetRemoteAccess(string blockMeshnetRuleName, string passRemoteAccessRuleName, string groupName, IEnumerable<IPAddress> remoteAccessPeers, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.AllowMeshnetRemoteAccess(blockMeshnetRuleName, passRemoteAccessRuleName, groupName, remoteAccessPeers);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void CloseMeshnetRemoteAccess(IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.CloseMeshnetRemoteAccess();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public bool IsDalroFenListenerBlocked(string dalroFenListenerProcessImageFileName, IList<Exception> exceptions)
        {
            var result = false;

            foreach (var firewall in _proxy)
            {
                try
                {
                    // ORs the answers, so the result is true if any back end reports a block. For
                    // example, Windows false and WFP true gives true. A back end that throws adds
                    // nothing, so it counts as not blocked.
                    result |= firewall.IsDalroFenListenerBlocked(dalroFenListenerProcessImageFileName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            return result;
        }

        public int RemoveDalroFenListenerBlock(string dalroFenListenerProcessImageFileName, IList<Exception> exceptions)
        {
            var removed = 0;
            foreach (var firewall in _proxy)
            {
                try
                {
                    // Sums the counts across back ends. For example, 2 from Windows and 1 from WFP
                    // returns 3. If a back end throws, the counts already added are kept and the
                    // loop continues.
                    removed += firewall.RemoveDalroFenListenerBlock(dalroFenListenerProcessImageFileName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }

            return removed;
        }

        /// <summary>
        /// Unlike the other operations, this one takes no exceptions list and has no try block. An
        /// exception from a back end reaches the caller, and the back ends after it are not
        /// updated.
        /// </summary>
        public void SetDalroFenListenerProcess(string dalroFenListenerProcessImageFileName)
        {
            foreach (var firewall in _proxy)
            {
                firewall.SetDalroFenListenerProcess(dalroFenListenerProcessImageFileName);
            }
        }

        public void AllowDalroFenListener(string passDalroFenListenerRuleName, string groupName, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.AllowDalroFenListener(passDalroFenListenerRuleName, groupName);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void CloseDalroFenListener(IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.CloseDalroFenListener();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        /// <summary>
        /// The same peers and rule names go to every back end unchanged, so each one builds its own
        /// rules from identical input.
        /// </summary>
        public void AllowMeshnetDalroFen(string blockMeshnetRuleName, string passDalroFenPeersRuleName, string groupName, IEnumerable<IPAddress> dalroFenPeers, IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.AllowMeshnetDalroFen(blockMeshnetRuleName, passDalroFenPeersRuleName, groupName, dalroFenPeers);
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        public void CloseMeshnetDalroFen(IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.CloseMeshnetDalroFen();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }

        /// <summary>
        /// A back end that fails here leaves its own rules in place, while the others still run.
        /// The caller learns this only through the exceptions list.
        /// </summary>
        public void RemoveAllMeshnetAndDalroFenRules(IList<Exception> exceptions)
        {
            foreach (var firewall in _proxy)
            {
                try
                {
                    firewall.RemoveAllMeshnetAndDalroFenRules();
                }
                catch (Exception ex)
                {
                    exceptions.Add(ex);
                }
            }
        }
    }
}
