using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Application.UIServices.Connection.State;
using ConnectionState = LorbeRel.Application.ViewModels.Connection.States.ConnectionState;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class TrayRecentsTests
{
    /// <summary>
    /// The tray popup's recents, below its screen: a country connected in the last run is stored by
    /// RecentsManager, loaded by its after-startup step in the next run (a new container over the same
    /// data folder), and the tray's row of it connects again by its country through the started service.
    /// </summary>
    [Fact]
    public async Task ARecentFromTheLastRunShowsInTheTrayAfterARestartAndConnects()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-recents-").FullName;
        await using (var lastRun = await ConnectionTests.App.Start(dataRoot: root))
        {
            var france = (await lastRun.Container.Resolve<ICachedServers>().Servers()).Single(s => s.MetaData.CountryId == 74);
            // The bus's other handlers of this message include the map tab (WPF): the recents' own handler runs.
            await lastRun.Container.Resolve<RecentsManager>().Handle(new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, france,
                new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.ValsaLiaUdp, ServerGroup.Standard, countryId: 74), ConnectionType = ConnectionType.Country },
                Guid.NewGuid())), CancellationToken.None);
        }

        await using var app = await ConnectionTests.App.Start(dataRoot: root);
        var recents = app.Container.Resolve<RecentsManager>();
        await ((IAfterStartup)recents).OnAfterStartup();

        // The tray's RecentsViewModel fills its rows through WPF's dispatcher: the row it makes of the
        // first recent, whose Connect (the row's button) connects through the app's VPN connection.
        var recent = (await recents.GetRecents()).First();
        Assert.Equal("France", recent.Name);
        var row = new RecentViewModel(recent, app.Container.Resolve<ICurrentUser>(), app.Container.Resolve<IEventFacade>(),
            app.Container.Resolve<IVpnConnectionController>(), ConnectOrigin.Recent);
        await row.Connect();
        await app.Until(() => app.ServiceConnects.Contains("France #42"));
        lock (app.Api.Requests) Assert.Contains(app.Api.Requests, r => r.StartsWith("/v1/servers/recommendations") && r.Contains("filters[country_id]=74"));
    }

    /// <summary>
    /// A connect from the side panel's dedicated IP row (its button, with the row) and one through the
    /// obfuscated group (its popup in the side panel's list: a country, then Connect; the protocol prompt
    /// answered as the user does) each reach Connected on the service's report that the tunnel is up (off
    /// Windows it refuses the tunnel) and come back from the recents. The server cache takes the API's
    /// specialty servers through the app's server refresh. The dedicated IP panel lists no rows here (the
    /// server list it reads leaves dedicated IP servers out), so the test makes the row as the list makes
    /// its servers. The machine's XOR template is made absent, so an obfuscated connect over OpenVPN is
    /// refused too, and put back.
    /// </summary>
    [Fact]
    public Task ADedicatedIpConnectAndAnObfuscatedGroupConnectComeBackAsRecents() => LorbeRel.Tests.Service.SettingsStorageTests.KeepingTheFiles(async () =>
    {
        File.Delete(LorbeRel.Service.OpenVpn.ConfigTemplate.Common.TemplatePathByVpnProtocol.Value(VpnProtocol.OpenVpnXorUdp));
        await using var app = await ConnectionTests.App.Start(specialtyServers: true, register: b =>
        {
            ConnectionTests.NoAnalyticsLibrary(b);
            b.RegisterInstance<Caliburn.Micro.IWindowManager>(new MeshnetTests.Windows());
        });
        await app.Container.Resolve<LorbeRel.Application.Services.Servers.ServersUpdateService>().GetServersTask();

        var state = app.Container.Resolve<IConnectionStateService>();
        // The recents the side panel and the tray read (the bus's handler of the connection state).
        var recents = app.Container.Resolve<LorbeRel.Core.Interfaces.RecentsServers.IRecentsManager>();

        async Task ConnectedTo(string server)
        {
            await app.Reports(server, VpnState.Disconnected);
            await app.Reports(server, VpnState.Connected);
            await app.Until(() => state.State.State == ConnectionState.Connected);
        }

        var amsterdam = (await app.Container.Resolve<ICachedServers>().Servers()).Single(s => s.ServerConnectRelatedInfo.Name == "Netherlands #77");
        var row = new LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server
        {
            Description = amsterdam, Name = amsterdam.ServerConnectRelatedInfo.Name, Types = amsterdam.MetaData.Categories,
            CountryName = amsterdam.MetaData.CountryName, CityName = amsterdam.MetaData.CityName, CountryCode = amsterdam.MetaData.CountryCode,
        };
        await app.Container.Resolve<SidePanelDedicatedIPViewModel>().ConnectCommand.ExecuteAsync(new ConnectToDedicatedIPParameters(row, ConnectionSource.SidePanel));
        await app.Until(() => app.ServiceConnects.Contains("Netherlands #77") && app.Errors.Count == 1 && app.States.Contains(LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected) && state.State.State == ConnectionState.Disconnected);
        await ConnectedTo("Netherlands #77");
        Assert.Contains(await recents.GetRecents(), r => r.UiConnectParameters.Query.CountryId == 153);
        await app.Reports("Netherlands #77", VpnState.Disconnected);
        await app.Until(() => state.State.State == ConnectionState.Disconnected);

        (await app.ObfuscatedGroupPopup()).Connect();
        await app.Until(() => app.Errors.Count == 2);
        await ConnectedTo("Germany #55");
        Assert.Contains(await recents.GetRecents(), r => r.Type == LorbeRel.Core.Models.RecentsServers.RecentType.Specialty && r.CountryCode == "Ge");
    }, LorbeRel.Service.OpenVpn.ConfigTemplate.Common.TemplatePathByVpnProtocol.Value(VpnProtocol.OpenVpnXorUdp));
}
