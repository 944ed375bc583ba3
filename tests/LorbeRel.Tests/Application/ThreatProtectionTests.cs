using System.Reflection;
using Autofac;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Pipes.PubSub;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Interfaces.Settings;

namespace LorbeRel.Tests.Application;

public class ThreatProtectionTests
{
    [Fact]
    public async Task SettingsTheAppSendsReachTheThreatProtectionServiceOverItsPipe()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        var builder = new ContainerBuilder();
        builder.RegisterModule<AutoMapperModule>();
        builder.RegisterModule<GrpcClientModule>();
        builder.RegisterModule<Melranex.Communication.Ipc.Discovery.IpcDiscoveryModule>(); // as 040 InfrastructureModule registers the pipe hub
        builder.RegisterType<InProcessPipeHub>().AsImplementedInterfaces().SingleInstance();
        using var app = builder.Build();
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();

        await app.Resolve<IThreatProtectionSettingsIpcClient>().SetThreatProtectionSettings(new ThreatProtectionSettings
        {
            ThreatProtectionFolderPath = Path.Combine(Path.GetTempPath(), "tp-app-" + Guid.NewGuid().ToString("N")), WebMonitoringEndpoint = "http://127.0.0.1:2/", IsProd = true,
        });
        var applied = service.Resolve<IThreatProtectionSettings>().Get();
        Assert.Equal(("http://127.0.0.1:2/", true), (applied.UrlMonitoringEndpoint, applied.IsProd));

        // File protection: the app's client reaches the service's FileProtectionIpc through the pipe hub.
        var files = app.Resolve<IFileProtectionIpcClient>();
        await files.Start(deepScanEnabled: false);
        Assert.True(await files.IsStarted());
        Assert.Empty(await files.GetHistory(10, 0)); // malware only: nothing found yet
    }

    [Fact]
    public async Task WebProtectionScreensReadTheServicesUrlProtectionOverItsPipe()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        var builder = new ContainerBuilder();
        builder.RegisterModule<AutoMapperModule>();
        builder.RegisterModule<GrpcClientModule>();
        builder.RegisterModule<Melranex.Communication.Ipc.Discovery.IpcDiscoveryModule>();
        builder.RegisterType<InProcessPipeHub>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LorbeRel.Application.Core.Services.ThreatProtection.UrlProtection.UrlProtectionService>()
            .As<LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionService>(); // as 040 UIModule registers it
        using var app = builder.Build();
        var web = app.Resolve<LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionService>();

        // The service's web filter library is a stand-in that can't start: protection is off, with no sites yet.
        Assert.Equal((false, 0, 0, true, false), (await web.IsStarted(), (await web.GetReferrers()).Count(),
            (await web.GetThreatCategories()).Length, await web.WasReferrersListUpdated(), await web.WasReferrersListUpdated()));
    }

    [Fact]
    public async Task AnExpiredAccountsThreatProtectionStartShowsTheExpiredSubscriptionDialog()
    {
        var user = new BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser();
        user.SetUser(new LorbeRel.Core.Models.Authentication.User(1, null!, "expired",
            new LorbeRel.Core.Models.Authentication.Subscription(DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddDays(-1), LorbeRel.Core.Models.Users.Contracts.ServiceType.ThreatProtection)) { Email = "expired@example.test" });
        var shown = new List<object?>();
        var builder = new ContainerBuilder();
        builder.RegisterModule(new BrareVan.Communication.InProcess.Autofac.InProcessMessagingModule(new BrareVan.Communication.InProcess.Autofac.InProcessMessagingConfiguration()));
        builder.RegisterModule(new LorbeRel.Application.Configuration.NavigationServicesModule());
        builder.RegisterGeneric(typeof(Microsoft.Extensions.Logging.Abstractions.NullLogger<>)).As(typeof(Microsoft.Extensions.Logging.ILogger<>));
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.UIServices.Navigation.Dialog.IDialogService>((name, args) => { shown.Add(args[0]); return null; }));
        builder.Register(c =>
        {
            var bus = c.Resolve<BrareVan.Communication.InProcess.IEventFacade>(); // the app's facade hands typed events to this bus
            return InterfaceFake.Of<LorbeRel.Core.Interfaces.IEventFacade>((name, args) => name.StartsWith("Publish")
                ? typeof(BrareVan.Communication.InProcess.IEventFacade).GetMethod("Publish")!.MakeGenericMethod(args[0]!.GetType()).Invoke(bus, new[] { args[0], CancellationToken.None })
                : null);
        }).SingleInstance();
        using var app = builder.Build();
        var events = app.Resolve<LorbeRel.Core.Interfaces.IEventFacade>();
        var availability = new LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionAvailabilityCheck(user,
            InterfaceFake.Of<LorbeRel.Core.Interfaces.FeatureConfig.IThreatProtectionFeatureConfig>((name, _) => name == "IsThreatProtectionEnabled" ? true : null),
            InterfaceFake.Of<LorbeRel.Core.Interfaces.FeatureConfig.IFeatureConfigFacade>());
        var web = new LorbeRel.Application.UIServices.ThreatProtection.Web.WebProtectionManager(events,
            InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionService>(), InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.Initiator.IThreatProtectionDemandResolver>(),
            InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.IThreatProtectionWFPProxyManager>(), InterfaceFake.Of<LorbeRel.Core.Interfaces.Settings.IAppSettingsManager>(),
            InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.Initiator.IThreatProtectionInitiator>(), InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionCategoriesManager>(),
            InterfaceFake.Of<LorbeRel.Core.Interfaces.ThreatProtection.IThreatProtectionTimerService<LorbeRel.Core.Messages.ThreatProtection.WebProtectionPauseDurationChanged>>(),
            new LorbeRel.Application.UIServices.ThreatProtection.ThreatProtectionFeatureManagerHelper(availability, user, events),
            InterfaceFake.Of<LorbeRel.Core.Interfaces.ErrorHandling.ICrashReporting>(), InterfaceFake.Of<LorbeRel.Application.Localization.Interfaces.ITranslationProvider>(),
            Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);

        Assert.False(await web.Start(false, BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.ThreatProtectionFeatureCallerOrigin.TpToggle));

        await IpcTestWait.For(() => shown.Count > 0);
        var dialog = Assert.IsType<LorbeRel.Application.ViewModels.Dialog.NotSubscribedThreatProtectionViewModel>(Assert.Single(shown));
        Assert.Equal("tp_sub_dialog", dialog.FromReference);
    }
}

/// <summary>An interface whose members answer their return type's default, or what <c>answer</c> gives by member name.</summary>
public class InterfaceFake : DispatchProxy
{
    private Func<string, object?[], object?> _answer = (_, _) => null;

    public static T Of<T>(Func<string, object?[], object?>? answer = null) where T : class
    {
        var fake = Create<T, InterfaceFake>();
        if (answer != null)
        {
            ((InterfaceFake)(object)fake)._answer = answer;
        }
        return fake;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        var result = _answer(method!.Name, args ?? Array.Empty<object?>());
        var type = method.ReturnType;
        if (result != null || type == typeof(void))
        {
            return result is not Task && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>)
                ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { result })
                : result;
        }
        if (type == typeof(Task)) return Task.CompletedTask;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var inner = type.GetGenericArguments()[0];
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(inner).Invoke(null, new[] { inner.IsValueType ? Activator.CreateInstance(inner) : null });
        }
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
