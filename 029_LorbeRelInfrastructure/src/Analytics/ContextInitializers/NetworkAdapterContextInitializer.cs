using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BridaLia.Package.Interfaces;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers;

/// <summary>
/// Fills the active network interface into the analytics context when the context is set up, and
/// again whenever Windows reports a change of network addresses.
/// </summary>
public sealed class NetworkAdapterContextInitializer : IAnalyticsContext, IDisposable
{
    private readonly IActiveNetworkInterfaceContextSetter _contextSetter;

    public NetworkAdapterContextInitializer(IActiveNetworkInterfaceContextSetter contextSetter)
    {
        _contextSetter = contextSetter;
        NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
    }

    public Task Set(IBridaLiaContext context)
    {
        context.CurrentStateActiveNetworkInterface(ActiveNetworkInterfaceContextSetter.GetActiveNetworkInterfaceType());
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
    }

    private void OnNetworkAddressChanged(object? sender, EventArgs e)
    {
        _ = _contextSetter.TrySettingActiveNetworkInterface();
    }
}
