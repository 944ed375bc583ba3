using System.Reflection;
using Autofac;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using Caliburn.Micro;
using FendaTo.Core.Interfaces;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.ServerPicker;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class TrayRecentsTests
{
    // Developer analytics go to a remote collector; the dispatcher is WPF's.
    public sealed class Analytics : IDeveloperAnalytics
    {
        public void SendDeveloperAnalyticsEvent(string name, LogLevel logLevel = LogLevel.Information, int? value = null, string? message = null) { }
        public FendaTo.Core.Enums.BridaLiaAnalyticsResult SendDeveloperAnalyticsEvent(Dictionary<string, object> values, string? name = null) => default!;
        public void SendDebuggerExceptionHandlingEvent(string message, string name, string? debugCode = null, string? stackTrace = null, string? source = null) { }
    }

    public sealed class Inline : LorbeRel.Core.Interfaces.IDispatcher
    {
        public void Invoke(Action callback, int priority = 0) => callback();
        public Task<bool?> InvokeWithResponseAsync(Func<bool?> callback, int priority) => Task.FromResult(callback());
        public Task<bool?> InvokeWithResponseAsync(Func<Task<bool?>> callback, int priority) => callback();
        public bool? InvokeWithResponse(Func<bool?> callback, int priority) => callback();
        public Task InvokeAsync(Func<Task> callback, int priority = 0) => callback();
    }

    // The settings as the start's SettingsInfrastructureModule registers them (the recents store over the
    // user's settings database), and the connection settings facade over them; a new container is a new run.
    private static IContainer Settings(IAppSettingsManager appSettings)
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(SettingsInfrastructureModule).Assembly, Environment.ProcessPath);
        var builder = new ContainerBuilder();
        typeof(SettingsInfrastructureModule).GetMethod("RegisterConfiguration", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { builder });
        builder.RegisterType<ConnectionFlowMigrationStatus>().SingleInstance();
        builder.RegisterType<ConnectionPreferencesMigrationStatus>().SingleInstance();
        builder.RegisterType<ConnectionConfigFacade>().As<IConnectionConfigFacade>().SingleInstance();
        builder.RegisterInstance(appSettings).As<IAppSettingsManager>();
        return builder.Build();
    }

    private static RecentsManager Recents(IContainer settings, InProcessEventFacade events, CachedServers cache, ServerPicker picker) =>
        new(null!, events, picker, new ServerStore(picker, null!), cache, new Analytics(), settings.Resolve<IRecentServersConfigStore>(),
            settings.Resolve<IConnectionConfigFacade>(), NullLogger<RecentsManager>.Instance);

    [Fact]
    public async Task ARecentFromTheLastRunShowsInTheTrayAfterARestartAndConnects()
    {
        await using var app = await ConnectionTests.App.Start();
        var appSettings = app.Container.Resolve<IAppSettingsManager>();
        var events = new InProcessEventFacade();
        var cache = new CachedServers(new ServersTests.ServerListApi(ServersTests.List), null!);
        var picker = new ServerPicker(null!, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance);
        using (var firstRun = Settings(appSettings))
        {
            await Recents(firstRun, events, cache, picker).Handle(new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, ServersTests.List[3],
                new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard, countryId: 74), ConnectionType = ConnectionType.CountryBased },
                Guid.NewGuid())), CancellationToken.None);
        }

        using var restarted = Settings(appSettings);
        var recents = Recents(restarted, events, cache, picker);
        await ((IAfterStartup)recents).OnAfterStartup();
        var tray = new TrayRecentsViewModel(new RecentsViewModel(app.Container.Resolve<ICurrentUser>(), app.Container.Resolve<LorbeRel.Core.Interfaces.IEventFacade>(),
            app.Container.Resolve<IVpnConnectionController>(), recents, new Inline()));
        await ((IActivate)tray).ActivateAsync(CancellationToken.None);

        var france = tray.Recents.Recents.First();
        Assert.Equal("France", france.Name);
        await france.Connect();
        await app.Until(() => app.ServiceConnects.Count == 1);
        lock (app.Remote.Queries) Assert.Contains(app.Remote.Queries, q => q.CountryId == 74 && q.ServerGroup == ServerGroup.Standard);
    }
}
