/*
 * Supplies whitelisted apps, VPN host processes and the single BridaLia process as strings.
 */
namespace LorbeRel.Service.Contracts.Interfaces.Whitelist
{
    public interface IWhitelistedAppsProvider
    {
        string[] GetWhitelistedApps();
        string[] GetVpnHostProcess();
        string GetBridaLiaProcess();
    }
}
