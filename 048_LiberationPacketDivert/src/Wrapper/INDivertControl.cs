using System;

namespace Liberation.PacketDivert.Wrapper
{
    public interface INDivertControl
    {
        long[] GetAdapterLuidArray(string adapterName);
        void ReleaseDriver();
        void LocalNetworkBlockEnable();
        void LocalNetworkBlockDisable();
        bool IsLocalNetworkBlockEnabled();
        void BeginTransaction();
        void AbortTransaction();
        void CommitTransaction();
        void EnableInternetKillSwitch(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);
        void DisableInternetKillSwitch();
        bool IsInternetKillswitchEnabled();
        void EnableLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);
        void DisableLeakBlock();
        bool IsLeakBlockEnabled();
        void EnableTemporaryLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections);
        void DisableTemporaryLeakBlock();
        bool IsTemporaryLeakBlockEnabled();
        void MeshnetLayersEnable(long[] adapterLuids, uint[] whitelistedIps);
        void MeshnetLayersDisable();
        bool IsMeshnetLayersEnabled();
        void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable);
        void ThreatProtectionFirewallWhitelistRuleDisable();
        bool IsThreatProtectionFirewallWhitelistRuleEnabled();
        void SplitEnable(ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, bool splitForApps, NDivertPathArgs[] splitApps, NDivertPathArgs[] whitelistedApps);
        void SplitDisable();
        bool IsSplitEnabled();
        NDivertVersionInfoStruct AcquireVersionInfo();
        void ReleaseVersionInfo(NDivertVersionInfoStruct version);
        Guid GroupCreate();
        Guid GroupGetDefaultHandle();
        void GroupAddExecutable(Guid groupHandleId, string pathToExecutable);
        void GroupAddExecutableWithCommandline(Guid groupHandleId, string pathToExecutable, string commandLine);
        void GroupSetRule(Guid groupHandleId, NDivertGroupRule groupRule);
        void GroupSetWeight(Guid groupHandleId, byte weight);
        void EnsurePacketDivertDriverRunning(bool forceRestartService);
        void StopPacketDivertDriver();
    }
}
