using System.Reflection;
using Autofac;
using BrareVan.Communication.InProcess;
using Liberation.Configuration;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Application.UIServices.Login;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.UIServices.Shell.Startup.Handlers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Files;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.gRPC;
using LorbeRel.Infrastructure.Windows.Settings.WCFService;
using LorbeRel.Infrastructure.Windows.SplitTunneling;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Discovery;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace LorbeRel.Tests.Application;

public class SettingsTests
{
    /// <summary>The client service's IPC pipe (042's ServiceSettingsManager in the app): records each call, answers defaults.</summary>
    public class ServicePipe : DispatchProxy
    {
        public readonly List<string> Calls = new();

        public static ServicePipe Create() => (ServicePipe)(object)Create<IServiceSettingsManager, ServicePipe>();

        public IServiceSettingsManager Client => (IServiceSettingsManager)(object)this;

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            Calls.Add($"{method!.Name}({string.Join(",", args!.Select(a => a is IEnumerable<string> list ? string.Join("|", list) : a))})");
            return method.ReturnType == typeof(Task<bool>) ? Task.FromResult(false) : Task.CompletedTask;
        }
    }

    private static KillSwitchSettingsManager KillSwitch(ServicePipe service, IAppSettingsManager settings, bool internetKillSwitchOn)
    {
        // The internet kill switch state is the service's "InternetKillSwitch" section, bound as the app binds it.
        var services = new ServiceCollection()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(
                new Dictionary<string, string?> { ["InternetKillSwitch:IsEnabled"] = internetKillSwitchOn.ToString() }).Build())
            .AddConfigForInternetKillSwitchConfig()
            .BuildServiceProvider();
        // No part holds an ISettings store (nothing is written on this path); the app kill switch facade is not reached either.
        var store = new InternetKillSwitchConfigStore(null!, services.GetRequiredService<IOptionsMonitor<InternetKillSwitchConfig>>());
        var assemblies = new SandboxAssembliesCacheProvider();
        assemblies.Initialize(typeof(SettingsTests).Assembly, "/opt/lorberel/LorbeRel.exe");
        return new KillSwitchSettingsManager(service.Client, null!, store, new FileIO(), settings, assemblies,
            new InProcessEventFacade(), NullLogger<KillSwitchSettingsManager>.Instance);
    }

    /// <summary>
    /// Job 2: the full kill switch is lifted for sign-in and put back by the start after sign-in
    /// (only then), and the LAN setting is stored and sent to the service again after the service restarts.
    /// </summary>
    [Fact]
    public async Task KillSwitchComesBackAfterSignInAndLanSettingIsReappliedFromStorage()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-settings-").FullName;
        var settings = LoginLogoutTests.StoredSettings(root);
        settings.Save(s => s.InternetKillSwitchInFullMode = true);
        var service = ServicePipe.Create();
        var killSwitch = KillSwitch(service, settings, internetKillSwitchOn: true);
        var restoreAtStart = new KillSwitchReEnableHandler(NullLogger<KillSwitchReEnableHandler>.Instance, killSwitch);

        await new KillSwitchAuthState(killSwitch, NullLogger<KillSwitchAuthState>.Instance).DisableKillSwitch();
        Assert.True(await restoreAtStart.Execute(default));
        Assert.True(await restoreAtStart.Execute(default));
        Assert.Equal(new[]
        {
            "SetInternetKillSwitch(False,/opt/lorberel/LorbeRel.exe)",
            "SetInternetKillSwitch(True,/opt/lorberel/LorbeRel.exe)",
        }, service.Calls);

        service.Calls.Clear();
        await new LocalNetworkBlockSettingsManager(settings, service.Client).SetLocalNetworkBlock(true);
        Assert.True(settings.Get().LocalNetworkBlock);
        // The service restarted: the app sends it the stored value again.
        await new LocalNetworkBlockSettingsManager(settings, service.Client).ApplyStoredSettings();
        Assert.Equal(new[] { "SetLocalNetworkBlock(True)", "SetLocalNetworkBlock(True)" }, service.Calls);
    }

    /// <summary>
    /// Job 2: the split tunnelling screen's status comes from the started client service, on the
    /// pipe the start's before-init discovery finds (the service serves on a new name each start).
    /// </summary>
    [Fact]
    public async Task SplitTunnellingStatusComesFromTheServiceOnThePipeDiscoveryFinds()
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var serviceContainer = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        await service.Start();
        try
        {
            await IpcTestWait.For(() => ChannelUtilities.Exists(service.Channel));
            // As in the other pipe tests, discovery looks at this test's service pipe only (not other processes' pipes).
            IpcOptions.Instance.PipesPattern = service.Channel + "*";
            var builder = new ContainerBuilder();
            builder.RegisterModule<GrpcClientModule>();
            builder.RegisterModule<IpcDiscoveryModule>();
            builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
            builder.RegisterType<PipeDiscoveryInitializer>().As<IBeforeInit>();
            builder.RegisterType<SplitTunnelingClient>();
            builder.RegisterType<SplitTunnelingManager>();
            builder.RegisterInstance(InterfaceFake.Of<IFeatureConfigFacade>((name, _) => name == nameof(IFeatureConfigFacade.IsGrpcUnidirectionalEnabled) ? true : null));
            builder.RegisterInstance(InterfaceFake.Of<IThreatProtectionFeatureConfig>());
            builder.RegisterInstance(InterfaceFake.Of<IMeshnetFeatureConfig>());
            builder.RegisterInstance(InterfaceFake.Of<ICrashReporting>());
            builder.RegisterInstance(InterfaceFake.Of<IAppSettingsManager>());
            builder.RegisterInstance(new SettingsProxyContractsMapper());
            builder.RegisterInstance(new FileIO()).As<IFileIO>();
            using var app = builder.Build();

            foreach (var step in app.Resolve<IEnumerable<IBeforeInit>>())
            {
                await step.OnBeforeInit();
            }
            await IpcTestWait.For(() => app.Resolve<IPipeDiscovery>().ChannelsOfCapability(IpcServerNames.LorbeRelServiceCapabilities).Contains(service.Channel));

            // Off Windows the service's packet divert driver does not answer (no answer at all would read Unknown).
            Assert.Equal(SplitTunnelingStatus.DriverNotInstalled, await app.Resolve<SplitTunnelingManager>().GetSplitTunnelingStatus());
        }
        finally
        {
            service.Stop();
        }
    }
}
