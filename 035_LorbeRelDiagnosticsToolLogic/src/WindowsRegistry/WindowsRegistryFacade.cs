/*
 * Sets the DNS cache service's startup type by writing its Start value under HKEY_LOCAL_MACHINE
 * through IRegistryManager.
 */
namespace LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

/// <summary>
/// The values follow the service Start setting, where 2 is automatic start and 4 is disabled.
/// Writing the value does not itself start or stop the service.
/// </summary>
public enum DnsCacheServiceStatus
{
    Unknown = 0,
    Enabled = 2,
    Disabled = 4,
}

public interface IRegistryFacade
{
    void EnableDnsCacheService();
    void DisableDnsCacheService();

}

public class WindowsRegistryFacade(IRegistryManager windowsRegistryManager) : IRegistryFacade
{
    private const string DnsCacheServiceRegistryPath = @"SYSTEM\CurrentControlSet\Services\Dnscache";
    private const string DnsCacheServiceEnabledRegistryKey = "Start";
    private const string IpRoutingServiceRegistryPath = @"SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string IpRoutingServiceRegistryKey = "IPEnableRouter";

    public void EnableDnsCacheService()
    {
        windowsRegistryManager.SetLocalMachineRegistryValue(DnsCacheServiceRegistryPath, DnsCacheServiceEnabledRegistryKey, (int)DnsCacheServiceStatus.Enabled);
    }

    public void DisableDnsCacheService()
    {
        windowsRegistryManager.SetLocalMachineRegistryValue(DnsCacheServiceRegistryPath, DnsCacheServiceEnabledRegistryKey, (int)DnsCacheServiceStatus.Disabled);
    }
}
