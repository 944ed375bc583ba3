/*
 * Eighteen integer weight constants, one per named component, rising by exactly 10 from
 * VpnAdapterRebind at 0 to ShutdownStartedNotification at 170. The steps of 10 leave nine free
 * values between neighbours, so a new entry can go between two existing ones, say 45 between
 * LocalNetworkBlockSettingsManager and DnsLeakProtectionManager, without renumbering the rest.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public static class SequentialAppEventWeight
{
    public const int VpnAdapterRebind = 0;

    public const int MeshnetLeakGuardService = 10;

    public const int LeakGuard = 20;

    public const int Ipv6LeakBlocker = 30;

    public const int LocalNetworkBlockSettingsManager = 40;

    public const int DnsLeakProtectionManager = 50;

    public const int ServiceHealthChecker = 60;

    public const int VpnConnectionManager = 70;

    public const int UpdateChannelInitializer = 80;

    public const int NetworkProbingStarter = 90;

    public const int MeshnetManagerTunnelDeinitializer = 100;

    public const int MeshnetAutoConnectSynchronizer = 110;

    public const int ServicePreferencesHandler = 120;

    public const int AppVersionSynchronizer = 130;

    public const int VpnConnectionSynchronizer = 140;

    public const int OldProductHubViewModel = 150;

    public const int DcoAdapterInstaller = 160;

    public const int ShutdownStartedNotification = 170;
}
