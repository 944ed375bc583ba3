/*
 * Names what started a probing run: app startup, VPN connection or network change.
 */
namespace LorbeRel.Infrastructure.NetworkProbing.Analytics
{
    public enum ExecutionTrigger
    {
        AppStartup,
        VpnConnected,
        NetworkChanged
    }
}
