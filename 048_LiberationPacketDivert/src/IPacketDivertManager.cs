using System.Collections.Generic;
using System.Net;
using Liberation.PacketDivert.Models;

namespace Liberation.PacketDivert
{
    public interface IPacketDivertManager
    {
        void Initialize();
        string GetVersion();
        void EnableSplitTunneling(SplitTunnelingSettings splitTunnelingSettings);
        void DisableSplitTunneling();
        void RestartPacketDivertDriver();
        void StopPacketDivertDriver();
        void Deinitialize();
        void EnableInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);
        void ReapplyInternetKillSwitch(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);
        void DisableInternetKillSwitch();
        bool IsInternetKillSwitchEnabled();
        void MeshnetLayersEnable(string whitelistedInterface, IPAddress[] whitelistedIps);
        void MeshnetLayersReapply(string whitelistedInterface, IPAddress[] whitelistedIps);
        void MeshnetLayersDisable();
        bool IsMeshnetLayersEnabled();
        void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable);
        void ThreatProtectionFirewallWhitelistRuleDisable();
        bool IsThreatProtectionFirewallWhitelistRuleEnabled();
        void EnableLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);
        void ReapplyLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);
        void DisableLeakBlock();
        bool IsLeakBlockEnabled();
        void EnableTemporaryLeakBlock(IEnumerable<string> whitelistedAppsExecutables, IEnumerable<string> whitelistedInterfaces, IPAddress[] whitelistedIps, bool allowIncomingConnections = false);
        void DisableTemporaryLeakBlock();
        bool IsTemporaryLeakBlockEnabled();
        void LocalNetworkBlockEnable();
        void LocalNetworkBlockDisable();
        bool IsLocalNetworkBlockEnabled();
    }
}
