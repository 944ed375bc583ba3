using Autofac;
using FendaTo.ThreatProtectionApp;
using FendaTo.BridaLia.Extensions.Autofac;
using LorbeRel.Service.Analytics;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers analytics and device context, then the FendaTo threat-protection components.
/// </summary>
internal class FendaToModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<AnalyticsClient>()
            .Add<DeviceContextSetter, IDeviceContextSetter>();

        // Runs after the local singletons are added, so both sets are in the same container.
        builder.AddFendaToForBridaLia();
    }
}
