using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using Caliburn.Micro;
using LorbeRel.Application.Services.RecentsServers;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class TrayRecentsTests
{
    /// <summary>
    /// The tray popup's recents (TrayRecentsViewModel over RecentsViewModel, as the modules register
    /// them): a country connected in the last run is stored by RecentsManager, loaded by its
    /// after-startup step in the next run (a new container over the same data folder), shown in the
    /// tray and connects again by its country through the started service.
    /// </summary>
    [Fact]
    public async Task ARecentFromTheLastRunShowsInTheTrayAfterARestartAndConnects()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-recents-").FullName;
        await using (var lastRun = await ConnectionTests.App.Start(dataRoot: root))
        {
            var france = (await lastRun.Container.Resolve<ICachedServers>().Servers()).Single(s => s.MetaData.CountryId == 74);
            await lastRun.Container.Resolve<IEventFacade>().PublishAsync(new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, france,
                new UiConnectParameters { Query = new VpnServerQuery(VpnProtocol.ValsaLiaUdp, ServerGroup.Standard, countryId: 74), ConnectionType = ConnectionType.CountryBased },
                Guid.NewGuid())));
        }

        await using var app = await ConnectionTests.App.Start(dataRoot: root);
        await ((IAfterStartup)app.Container.Resolve<RecentsManager>()).OnAfterStartup();
        var tray = app.Container.Resolve<TrayRecentsViewModel>();
        await ((IActivate)tray).ActivateAsync(CancellationToken.None);

        var recent = tray.Recents.Recents.First();
        Assert.Equal("France", recent.Name);
        await recent.Connect();
        await app.Until(() => app.ServiceConnects.Count == 1);
        lock (app.Api.Requests) Assert.Contains(app.Api.Requests, r => r.StartsWith("/v1/servers/recommendations") && r.Contains("filters[country_id]=74"));
    }
}
