using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Builder;
using LorbeRel.Configuration.Ioc.AutofacBootstrapping;

namespace LorbeRel.Tests.Application;

/// <summary>
/// The client's container as its start builds it (AutofacBootstrapper.Configure: the event
/// auto-subscription, then AppBootstrapper.ConfigureContainer's modules), with the app's entry
/// assembly set as App.Main sets it. <paramref name="outsideHosts"/> registers last, so it stands in
/// for outside hosts (browser, Windows-only APIs) over the modules' registrations.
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
        outsideHosts?.Invoke(builder);
        var container = builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
        // WPF's application does not run here (ShellSynchronizationContext.Current is null until it
        // exists): the bus runs its UI-thread handlers on the publishing thread.
        container.Resolve<BrareVan.Communication.InProcess.Autofac.InProcessMessagingConfiguration>().SynchronizationContextAccessor = () => null!;
        return container;
    }
}
