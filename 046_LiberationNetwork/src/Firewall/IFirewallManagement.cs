/*
 * Same firewall operations as IFirewall, but each method except SetDalroFenListenerProcess takes
 * an IList<Exception> as a parameter, so a caller can pass one list through several calls. Action
 * and undo methods pair up as in IFirewall.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Liberation.Network.Firewall
{
  public interface IFirewallManagement : IDisposable
  {
    void EnableFirewallUdpPortsForSpecificExecutable(String processImageFileName, String ruleName, String groupName, IList<Exception> exceptions);

    void DeleteFirewallUdpPortsForSpecificExecutable(String ruleName, IList<Exception> exceptions);

    void PreventWireGuardServerRoaming(String processImageFileName, String ruleName, String groupName, IPEndPoint desiredServer, IEnumerable<IPEndPoint> blockServers, IList<Exception> exceptions);

    void DeleteWireGuardServerRoaming(IList<Exception> exceptions);

    bool IsDalroFenListenerBlocked(String dalroFenListenerProcessImageFileName, IList<Exception> exceptions);

    int RemoveDalroFenListenerBlock(String dalroFenListenerProcessImageFileName, IList<Exception> exceptions);

    /// <summary>
    /// The only method without an exception list.
    /// </summary>
    void SetDalroFenListenerProcess(String dalroFenListenerProcessImageFileName);

    void AllowDalroFenListener(String passDalroFenListenerRuleName, String groupName, IList<Exception> exceptions);

    void CloseDalroFenListener(IList<Exception> exceptions);

    /// <summary>
    /// The peer and rule-name parameters share names with AllowMeshnetDalroFen below, yet take the
    /// same positions as IFirewall's remote-access rule name and peer list.
    /// </summary>
    void AllowMeshnetRemoteAccess(String blockMeshnetRuleName, String passDalroFenPeersRuleName, String groupName, IEnumerable<IPAddress> dalroFenPeers, IList<Exception> exceptions);

    void CloseMeshnetRemoteAccess(IList<Exception> exceptions);

    void AllowMeshnetDalroFen(String blockMeshnetRuleName, String passDalroFenPeersRuleName, String groupName, IEnumerable<IPAddress> dalroFenPeers, IList<Exception> exceptions);

    void CloseMeshnetDalroFen(IList<Exception> exceptions);

    void RemoveAllMeshnetAndDalroFenRules(IList<Exception> exceptions);
  }
}
