/*
 * Screen with two actions that turn the DNS cache service on or off through the injected registry
 * facade.
 */
using Caliburn.Micro;
using LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

namespace LorbeRel.DiagnosticsTool.ViewModels;

public class DnsToggleViewModel(IRegistryFacade registryFacade) : Screen
{
    public void EnableDnsCache() => registryFacade.EnableDnsCacheService();

    public void DisableDnsCache() => registryFacade.DisableDnsCacheService();
}
