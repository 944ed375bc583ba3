using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Builder;
using LorbeRel.Configuration.Ioc.AutofacBootstrapping;

namespace LorbeRel.Tests.Application;

/// <summary>
/// The client's container as its start builds it (AutofacBootstrapper.Configure: the event
/// auto-subscription, then AppBootstrapper.ConfigureContainer's modules), with the app's entry
/// assembly set as App.Main sets it, standing in for Windows' Wi-Fi API and WPF's UI thread.
/// <paramref name="outsideHosts"/> registers last, so it stands in for other outside hosts (browser,
/// API servers) over the modules' registrations.
/// </summary>
internal static class ClientContainer
{
    public static IContainer Build(Action<ContainerBuilder>? outsideHosts = null)
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.App).Assembly, Environment.ProcessPath);
        var builder = new ContainerBuilder();
        builder.RegisterModule<EventAggregationAutoSubscriptionModule>();
        // The bootstrapper is a Caliburn (WPF) application object: only its ConfigureContainer runs here.
        var bootstrapper = RuntimeHelpers.GetUninitializedObject(typeof(LorbeRel.AppBootstrapper));
        typeof(LorbeRel.AppBootstrapper).GetMethod("ConfigureContainer", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(bootstrapper, [builder]);
        // Windows' Wi-Fi capability API (WinRT: its objects' finalizers need Windows' COM) answers nothing here.
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Infrastructure.AppCapabilities.IWiFiCapabilityFacade>());
        // No WPF application (Application.Current) runs here: the bus runs its UI-thread handlers on the publishing thread.
        builder.RegisterBuildCallback(c => c.Resolve<BrareVan.Communication.InProcess.Autofac.InProcessMessagingConfiguration>().SynchronizationContextAccessor = () => null!);
        outsideHosts?.Invoke(builder);
        return builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
    }
}
