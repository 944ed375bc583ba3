/*
 * Firewall operations exposed as action and undo pairs, such as allowing and closing the DalroFen
 * listener or enabling and deleting the UDP rule for one executable. Rule and group names come
 * from the caller; unlike IFirewallManagement, no method takes an exception list, and Dispose
 * comes from IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Liberation.Network.Firewall
{
  public interface IFirewall : IDisposable
  {
    void EnableFirewallUdpPortsForSpecificExecutable(String processImageFileName, String ruleName, String groupName);

    void DeleteFirewallUdpPortsForSpecificExecutable(String ruleName);

    void PreventWireGuardServerRoaming(String processImageFileName, String ruleName, String groupName, IPEndPoint desiredServer, IEnumerable<IPEndPoint> blockServers);

    /// <summary>
    /// Takes no arguments, so undoing it does not need the rule name passed to
    /// PreventWireGuardServerRoaming.
    /// </summary>
    void DeleteWireGuardServerRoaming();

    bool IsDalroFenListenerBlocked(String dalroFenListenerProcessImageFileName);

    int RemoveDalroFenListenerBlock(String dalroFenListenerProcessImageFileName);

    /// <summary>
    /// Must be called before AllowDalroFenListener, which takes no executable path itself.
    /// </summary>
    void SetDalroFenListenerProcess(String dalroFenListenerProcessImageFileName);

    void AllowDalroFenListener(String passDalroFenListenerRuleName, String groupName);

    void CloseDalroFenListener();

    void AllowMeshnetRemoteAccess(String blockMeshnetRuleName, String passRemoteAccessRuleName, String groupName, IEnumerable<IPAddress> remoteAccessPeers);

    void CloseMeshnetRemoteAccess();

    void AllowMeshnetDalroFen(String blockMeshnetRuleName, String passDalroFenPeersRuleName, String groupName, IEnumerable<IPAddress> dalroFenPeers);

    void CloseMeshnetDalroFen();

    void RemoveAllMeshnetAndDalroFenRules();
  }
}
