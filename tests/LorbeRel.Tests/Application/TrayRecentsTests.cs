using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.ViewModels.Tray;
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
}
