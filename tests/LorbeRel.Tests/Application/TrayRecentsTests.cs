using System.Reflection;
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

public class TrayRecentsTests
{
    // The recents and connection settings live in the app's Windows settings store.
    public sealed class StoredRecents : IRecentServersConfigStore
    {
        private StoredRecent[] _recents = [];
        public RecentServersConfig Cached => new() { Recents = _recents };
        public Task<StoredRecent[]> GetRecents() => Task.FromResult(_recents);
        public Task SetRecents(StoredRecent[] value) => Task.FromResult(_recents = value);
    }

    public class ConnectionSettings : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.Name == nameof(IConnectionConfigFacade.GetConnectionProtocol) ? Task.FromResult(default(ConnectionProtocol)) : throw new NotSupportedException(method.Name);
    }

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

    // The account and the VPN connection controller have no implementation in the group yet:
    // a signed-in account, and a controller that records what it is asked to connect to.
    public class SignedIn : DispatchProxy
    {
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.Name == "get_User" ? new User(1, new Credentials("user", new System.Security.SecureString()), "user") : throw new NotSupportedException(method.Name);
    }

    public sealed class Controller : IVpnConnectionController
    {
        public readonly List<UiConnectParameters> Connects = new();
        public Task Connect(UiConnectParameters parameters) { Connects.Add(parameters); return Task.CompletedTask; }
        public Task QuickConnectAsync(string calledFrom) => Task.CompletedTask;
        public Task Disconnect(DisconnectAnalyticsData? analyticsData = null) => Task.CompletedTask;
        public Task Reconnect(VpnReconnectRequested request) => Task.CompletedTask;
    }

    [Fact]
    public async Task TrayRecentsListTheLastConnectionAndConnectAgainFromIt()
    {
        var events = new InProcessEventFacade();
        var cache = new CachedServers(new ServersTests.ServerListApi(ServersTests.List), null!);
        var picker = new ServerPicker(null!, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance);
        var recents = new RecentsManager(null!, events, picker, new ServerStore(picker, null!), cache, new Analytics(), new StoredRecents(),
            DispatchProxy.Create<IConnectionConfigFacade, ConnectionSettings>(), NullLogger<RecentsManager>.Instance);
        var controller = new Controller();
        var tray = new TrayRecentsViewModel(new RecentsViewModel(DispatchProxy.Create<ICurrentUser, SignedIn>(), new ConnectionTests.UiEvents(), controller, recents, new Inline()));
        var paris = ServersTests.List[3];

        await recents.Handle(new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, paris,
            new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.Udp, ServerGroup.Standard, countryId: 74), ConnectionType = ConnectionType.CountryBased },
            Guid.NewGuid())), CancellationToken.None);
        await ((IActivate)tray).ActivateAsync(CancellationToken.None);

        var france = tray.Recents.Recents.First();
        Assert.Equal("France", france.Name);

        await france.Connect();
        var sent = Assert.Single(controller.Connects);
        Assert.Equal(74, sent.Query.CountryId);
        Assert.Equal(ServerGroup.Standard, sent.Query.ServerGroup);
        Assert.Equal(ConnectionType.Country, sent.ConnectionType);
    }
}
