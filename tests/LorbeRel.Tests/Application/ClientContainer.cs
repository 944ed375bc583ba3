using System.Reflection;
using System.Runtime.CompilerServices;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Infrastructure.AppCapabilities;
using Windows.Devices.WiFi;
using Windows.Security.Authorization.AppCapabilityAccess;
using LorbeRel.Configuration.Ioc.AutofacBootstrapping;

namespace LorbeRel.Tests.Application;

/// <summary>
/// The client's container as its start builds it (AutofacBootstrapper.Configure: the event
/// auto-subscription, then AppBootstrapper.ConfigureContainer's modules), with the app's entry
/// assembly set as App.Main sets it, standing in for Windows' Wi-Fi API and WPF's application and UI thread.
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
        // Windows' WinRT APIs (their objects' finalizers need Windows' COM): the Wi-Fi capability and the action center.
        builder.RegisterModule(new NoWiFiCapability());
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>());
        // No WPF application (Application.Current) runs here: its deactivation and shutdown events never fire,
        // and the bus runs its UI-thread handlers on the publishing thread.
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IApplicationEvents>());
        builder.RegisterBuildCallback(c => c.Resolve<BrareVan.Communication.InProcess.Autofac.InProcessMessagingConfiguration>().SynchronizationContextAccessor = () => null!);
        builder.RegisterModule(new PauseTimerWithoutApplication());
        outsideHosts?.Invoke(builder);
        return builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
    }

    /// <summary>
    /// The connection pause timer's constructor binds its WPF timer to the running application's
    /// dispatcher (Application.Current, none here): the timer is built without it and, as WPF's timers
    /// here, never ticks; the rest of the class runs as written.
    /// </summary>
    private sealed class PauseTimerWithoutApplication : Autofac.Module
    {
        protected override void AttachToComponentRegistration(IComponentRegistryBuilder registry, IComponentRegistration registration)
        {
            var type = registration.Activator.LimitType;
            if (type != typeof(LorbeRel.Application.UIServices.Connection.ConnectionPauseTimerService))
                return;
            registration.PipelineBuilding += (_, pipeline) => pipeline.Use(PipelinePhase.Activation, MiddlewareInsertionMode.StartOfPhase, (context, _) =>
            {
                var fields = BindingFlags.Instance | BindingFlags.NonPublic;
                var timer = RuntimeHelpers.GetUninitializedObject(type);
                type.GetField("_eventFacade", fields)!.SetValue(timer, context.Resolve<BrareVan.Communication.InProcess.IEventFacade>());
                type.GetField("_refreshInterval", fields)!.SetValue(timer, TimeSpan.FromSeconds(15));
                var wpfTimer = type.GetField("_timer", fields)!;
                wpfTimer.SetValue(timer, Activator.CreateInstance(wpfTimer.FieldType));
                context.Instance = timer;
            });
        }
    }

    /// <summary>
    /// Windows' app capability API (WinRT) is not on this machine: the Wi-Fi capability facade over
    /// it is stood in for wherever the modules register it, answering as the facade does where the
    /// API is missing.
    /// </summary>
    private sealed class NoWiFiCapability : Autofac.Module, IWiFiCapabilityFacade, IAfterStartup
    {
        public Task<AppCapabilityAccessStatus> CheckAccess() => Task.FromResult(AppCapabilityAccessStatus.Allowed);

        public Task<WiFiAccessStatus> RequestAccessAsync() => Task.FromResult(WiFiAccessStatus.DeniedBySystem);

        public Task OnAfterStartup() => Task.CompletedTask;

        protected override void AttachToComponentRegistration(IComponentRegistryBuilder registry, IComponentRegistration registration)
        {
            if (registration.Activator.LimitType == typeof(WiFiCapabilityFacade))
            {
                registration.PipelineBuilding += (_, pipeline) => pipeline.Use(PipelinePhase.Activation, MiddlewareInsertionMode.StartOfPhase, (context, _) => context.Instance = this);
            }
        }
    }
}
