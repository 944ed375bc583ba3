using System.Net;
using System.Security;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Entities.Sessions;
using Caliburn.Micro;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.Core.ViewModels.Meshnet;
using LorbeRel.Application.Core.ViewModels.Meshnet.Enums;
using LorbeRel.Application.ViewModels.FileSharing;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.SidePanel;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Users;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Tests.Ipc;
using LorbeRel.Tests.Service;

namespace LorbeRel.Tests.Application;

[Collection(ServiceStartCollection.Name)]
public class MeshnetTests
{
    /// <summary>The API on 127.0.0.1: a mesh map with one peer (phone, 100.64.0.2, which lets this machine route through it), one received and one sent invite and the server list; it records each request.</summary>
    private sealed class MeshnetApi : IDisposable
    {
        private readonly ApiStandIn _server = new((request, _) => (200, request.Url!.AbsolutePath switch
        {
            "/v1/meshnet/machines/map" => """
                {"identifier":"this-pc-id","hostname":"this-pc","ip_addresses":["100.64.0.1"],
                 "peers":[{"identifier":"peer-1","hostname":"phone","os":"android","ip_addresses":["100.64.0.2"],"public_key":"phone-key","peer_allows_traffic_routing":true}]}
                """,
            "/v1/meshnet/invitations/received" => """[{"email":"friend@example.com","token":"token-1","expires_at":"2030-01-01","os":"windows"}]""",
            "/v1/meshnet/invitations/sent" => """[{"email":"guest@example.com","token":"token-2","expires_at":"2030-01-01","os":"android"}]""",
            "/v2/servers" => ServersTests.Downloadable(),
            _ => "{}",
        }));

        public Uri Address => _server.Address;

        public (string Method, string Path, string Body, string? Authorization)[] Sent(string path) => _server.Sent(path);

        public void Dispose() => _server.Dispose();
    }

    /// <summary>
    /// WPF's windows (Caliburn's window manager, which shows the dialogs) on this machine: each dialog shown is recorded
    /// and activated as the window manager activates it; a message box is answered with its first button, as the user's click.
    /// </summary>
    internal sealed class Windows : IWindowManager
    {
        public List<object> Shown { get; } = [];

        public async Task<bool?> ShowDialogAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null)
        {
            lock (Shown) Shown.Add(rootModel);
            await ((IActivate)rootModel).ActivateAsync();
            if (rootModel is LorbeRel.Application.ViewModels.MessageBoxes.Dialogs.BaseMessageBoxViewModel box)
            {
                await box.OnPrimaryButtonClicked();
            }
            return true;
        }

        public Task ShowWindowAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null) => ShowDialogAsync(rootModel);

        public Task ShowPopupAsync(object rootModel, object? context = null, IDictionary<string, object>? settings = null) => ShowDialogAsync(rootModel);
    }

    /// <summary>
    /// The client's container as its start builds it (its data folder a new one), with the API clients' address pointed
    /// at the stand-in API (and WPF's windows at <paramref name="windows"/> where given; the analytics SDK's native library
    /// stood in for), signed in with token-7 as a user with VPN and Meshnet subscriptions.
    /// </summary>
    private static async Task<IContainer> App(MeshnetApi api, Windows? windows = null)
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-meshnet-").FullName);
        var app = ClientContainer.Build(b =>
        {
            if (windows != null)
            {
                b.RegisterInstance<IWindowManager>(windows);
            }
            // over the native analytics library (moosebridalia)
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>());
            b.RegisterInstance(InterfaceFake.Of<BridaLia.Package.Interfaces.IBridaLiaContext>());
            SecurityScoreTests.AccountApiAt(b, api.Address);
            // The API address (Consts.DefaultBaseUrl, a constant): the Meshnet API client's own constructor takes it.
            b.Register(c => new MeshnetApiClient(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = api.Address })).As<IMeshnetApiClient>().SingleInstance();
        });
        await app.Resolve<IUserTokenProvider>().OverrideTokenAsync(new AccessToken { UserId = 7, Token = "token-7", RenewToken = "renew-7", ExpiresAt = DateTime.UtcNow.AddHours(1) });
        await app.Resolve<CurrentUser>().OnUserChangedAsync(new User(7, new Credentials("user", new SecureString()), "user",
            new Subscription(DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddDays(30), ServiceType.Vpn),
            new Subscription(DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddDays(30), ServiceType.Meshnet)));
        return app;
    }

    /// <summary>The Meshnet tab shown (activated as the main screen activates its tab): its conductor shows the Meshnet screen.</summary>
    private static async Task<MeshnetViewModel> MeshnetTab(IContainer app)
    {
        var tab = app.Resolve<MeshnetMainWindowContainerViewModel>();
        await ((IActivate)tab).ActivateAsync();
        return Assert.IsType<MeshnetViewModel>(tab.Conductor.ActiveItem);
    }

    /// <summary>The main screen's tabs hold the Meshnet tab, which the "meshnet" route (/Main/meshnet) opens.</summary>
    [Fact]
    public void TheMainScreenHasTheMeshnetTabOnTheMeshnetRoute()
    {
        using var app = ClientContainer.Build(_ => { });
        // All the tabs can't be resolved here (the security score tab's wizard builds a WPF Point).
        Assert.Contains(app.ComponentRegistry.RegistrationsFor(new Autofac.Core.TypedService(typeof(LorbeRel.Application.Core.ViewModels.Shell.IMainScreenTab))),
            r => r.Activator.LimitType == typeof(LorbeRel.Application.Core.ViewModels.Meshnet.MeshnetMainWindowContainerViewModel));
        var tab = app.Resolve<LorbeRel.Application.Core.ViewModels.Meshnet.MeshnetMainWindowContainerViewModel>();
        var uri = (BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri.NavigationUri)"/Main/meshnet";
        Assert.True(tab.NavigationOptions.Uri.IsMatch(ref uri));
    }

    /// <summary>The tab's Invite opens the invite dialog (MeshnetPopupHandler, through WPF's windows), which sends the invite.</summary>
    [Fact]
    public async Task TheTabsInviteOpensTheDialogWhoseInviteReachesTheApiAndAnEmptyEmailIsRefused()
    {
        using var api = new MeshnetApi();
        var windows = new Windows();
        await using var app = await App(api, windows);
        var meshnet = await MeshnetTab(app);

        await meshnet.InviteDevice();

        var invite = Assert.IsType<MeshnetInviteDeviceModalViewModel>(Assert.Single(windows.Shown));

        invite.Email = "";
        await invite.InviteDevice(CancellationToken.None);
        Assert.Empty(api.Sent("/v1/meshnet/invitations"));

        invite.Email = "friend@example.com";
        invite.AllowIncomingConnection = true;
        invite.AllowFileSharing = true;
        await invite.InviteDevice(CancellationToken.None);

        var sent = Assert.Single(api.Sent("/v1/meshnet/invitations"));
        Assert.Equal(("POST", "Bearer token-7"), (sent.Method, sent.Authorization));
        Assert.Contains("\"email\":\"friend@example.com\"", sent.Body);
        Assert.Contains("\"allow_incoming_connections\":true", sent.Body);
        Assert.Contains("\"allow_peer_traffic_routing\":false", sent.Body);
        Assert.Contains("\"allow_peer_send_files\":true", sent.Body);
    }

    [Fact]
    public async Task AReceivedInviteIsListedAndAcceptedWithItsTokenAndPermissions()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api);

        var received = Assert.Single(await app.Resolve<IMeshnetServiceInvites>().GetReceivedInvites());
        Assert.Equal(("friend@example.com", "token-1", LorbeRel.Core.Meshnet.DeviceType.Windows), (received.Email, received.Token, received.Os));

        var accept = app.Resolve<MeshnetAcceptInviteModalViewModel>(new NamedParameter("email", received.Email), new NamedParameter("inviteToken", received.Token));
        await ((IActivate)accept).ActivateAsync();
        accept.AllowIncomingConnection = false;
        accept.AllowTrafficRouting = true;
        await accept.AcceptInvitation();

        var sent = Assert.Single(api.Sent("/v1/meshnet/invitations/token-1/accept"));
        Assert.Contains("\"allow_peer_traffic_routing\":true", sent.Body);
        Assert.Contains("\"allow_incoming_connections\":false", sent.Body);
    }

    /// <summary>
    /// The linked-devices page (as the server list's Meshnet group opens it) shows its received invites first; on its
    /// sent tab a sent invite's revoke (the row the list shows once Meshnet is on, as the API lists it), confirmed in
    /// its prompt, posts the invite's token to the API's revoke path.
    /// </summary>
    [Fact]
    public async Task ASentInvitesConfirmedRevokeReachesTheApiWithItsToken()
    {
        using var api = new MeshnetApi();
        var windows = new Windows();
        await using var app = await App(api, windows);
        var page = app.Resolve<LorbeRel.Application.ViewModels.Meshnet.LinkDevices.MeshnetLinkedDevicesMainViewModel>();
        await ((IActivate)page).ActivateAsync();
        var tabs = page.LinkedDevicesTabContainer;
        Assert.IsType<LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices.MeshnetReceivedInvitationsListViewModel>(tabs.ActiveItem);
        await tabs.ActivateItemAsync(tabs.Items[1]); // the view's tab choice
        var sent = Assert.IsType<LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices.MeshnetSentInvitationsListViewModel>(tabs.ActiveItem);
        var row = Assert.Single(await app.Resolve<IMeshnetServiceInvites>().GetSentInvites());

        await sent.CancelInviteCommand.ExecuteAsync(row);

        Assert.IsType<LorbeRel.Application.ViewModels.MessageBoxes.Dialogs.ConfirmationDialogViewModel>(Assert.Single(windows.Shown));
        var revoke = Assert.Single(api.Sent("/v1/meshnet/invitations/token-2/revoke"));
        Assert.Equal(("POST", "Bearer token-7"), (revoke.Method, revoke.Authorization));
    }

    /// <summary>
    /// Once Meshnet is reported enabled (MeshnetStateChanged, as MeshnetStateController publishes the service's state), the
    /// Meshnet tab's toggle shows it on and the side panel lists the API's peer; a peer's status change the started service
    /// reports reaches the app's Meshnet service client on the app's IPC server, and the peers handler's MeshnetPeersUpdated
    /// updates the side panel's row (online: it can route through it) and the device list the tab shows. A file sent to
    /// that peer (file sharing started, as the turn-on starts it) shows in the transfer history, refreshed by
    /// FileShareRequested/FileShareFinished. Meshnet turned off in the service (as its shutdown's deinitializer does), the
    /// service calls the app back with its state, which the server list's Meshnet group (on, as the controller's
    /// MeshnetStateEvent reported it) and the tab's switch then show.
    /// </summary>
    [Fact]
    public async Task APeerStatusCallbackFromTheServiceUpdatesTheSidePanelAndAFileSentToThePeerShowsInTheHistory()
    {
        using var api = new MeshnetApi();
        await using var app = await App(api);
        var sidePanel = app.Resolve<SidePanelServersViewModel>();
        var meshnet = await MeshnetTab(app);
        var devices = Assert.IsAssignableFrom<DeviceListViewModel>(meshnet.MeshnetTabContainerViewModel.ActiveItem).Devices;
        var appServer = app.Resolve<Melranex.Communication.Ipc.Routing.Server.MelranexGrpcServerRouter>();
        var (serviceContainer, service) = await StartService(_ => appServer.Channel);
        try
        {
            await app.Resolve<IEventFacade>().PublishAsync(new MeshnetStateChanged(MeshnetState.Enabled, false));
            Assert.Equal(MeshnetToggleState.Enabled, meshnet.Status);
            await IpcTestWait.For(() => sidePanel.Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().Any());
            var row = sidePanel.Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().First();
            Assert.Equal(("phone", "100.64.0.2", false), (row.Name, row.Ip, row.IsTrafficRoutingPossible));

            await IpcTestWait.For(() => serviceContainer.ResolveWithoutLifeTimeScope<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>()
                .GetCaller<LorbeRel.ServiceProxy.Meshnet.IMeshnetEventsCallbackGrpc>().ChannelsImplementing.Contains(appServer.Channel));
            serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Contracts.Interfaces.Meshnet.IMeshnetManagerService>()
                .MeshnetPeerStatusChanged(new BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.MeshnetPeerStatusArgs(global::Liberation.Vpn.VPN.VpnState.Connected, "phone"));

            await IpcTestWait.For(() => sidePanel.Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().Any(d => d.Ip == "100.64.0.2" && d.IsTrafficRoutingPossible));
            await IpcTestWait.For(() => devices.FirstWithIp("100.64.0.2") is { IsOnline: true });

            // The app runs as LorbeRel.exe: the in-app notifications (a DalroFenStarted handler) read its WPF resources.
            using var appEntryAssembly = new AppEntryAssembly();
            await app.Resolve<IMeshnetService>().SetAndTurnOnDalroFen(true);
            var history = app.Resolve<FileSharingHistoryViewModel>();
            await ((IActivate)history).ActivateAsync();
            var file = Path.Combine(Directory.CreateTempSubdirectory("lorberel-send-").FullName, "notes.txt");
            await File.WriteAllTextAsync(file, "hello");
            // As FileSharingService sends a SendFileMessage once it has opened the history (the main window's shell,
            // whose security score tab's wizard builds a WPF Point).
            Assert.NotNull(await app.Resolve<IDalroFenServiceApp>().SendFiles("100.64.0.2", [file]));

            var sent = Assert.Single(history.Data);
            Assert.Equal(("100.64.0.2", "notes.txt", InOut.Outgoing, SessionNodeStatus.Finished, 5L), (sent.Peer, sent.FullPath, sent.Direction, sent.TransferStatus, sent.Size));

            var meshnetGroup = app.Resolve<LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IMeshnetContext>();
            await app.Resolve<IEventFacade>().PublishAsync(new MeshnetStateEvent(MeshnetState.Enabled));
            await serviceContainer.ResolveWithoutLifeTimeScope<LorbeRel.Service.Meshnet.MeshnetManagerTunnel>().DisableMeshnet();
            await IpcTestWait.For(() => meshnetGroup.State == MeshnetState.Disabled && meshnet.Status == MeshnetToggleState.Disabled);
        }
        finally
        {
            service.Stop();
            serviceContainer.Dispose();
        }
    }

    /// <summary>
    /// The tab's toggle (onboarding done, the service's channels found ready) asks the controller to turn Meshnet on: it
    /// registers this machine with the API and asks the started service to enable it; off Windows the service's telio
    /// library is missing, so it answers Failure, and the state the controller then publishes (Disabled) comes back to the
    /// toggle, which returns the device list to its first tab.
    /// </summary>
    [Fact]
    public async Task TheTabsToggleAsksTheServiceAndItsRefusalComesBackToTheToggle()
    {
        var (serviceContainer, service) = await StartService(s => s.Channel);
        try
        {
            // The app runs as LorbeRel.exe: the in-app notifications (a MeshnetStateEvent handler) read its WPF resources.
            using var appEntryAssembly = new AppEntryAssembly();
            using var api = new MeshnetApi();
            await using var app = await App(api);
            var discovery = app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>();
            await discovery.InitialSetup();
            await IpcTestWait.For(() => discovery.GetCaller<LorbeRel.ServiceProxy.Meshnet.IMeshnetManagerTunnelGrpc>().ChannelsImplementing.Contains(service.Channel));
            // As the health checker's poll finds the service's channels (its Windows service controller isn't here).
            await app.Resolve<IServiceHealthChecker>().UpdateServiceStatus(ServiceStatus.AllChannelsReady, ServiceStatusTrigger.FallbackPoll);
            app.Resolve<IAppSettingsManager>().Save(s => s.MeshnetOnboardingCompleted = true);
            var meshnet = await MeshnetTab(app);
            meshnet.MeshnetTabContainerViewModel.SelectedIndex = 1;

            await meshnet.ToggleMeshnet();

            var register = Assert.Single(api.Sent("/v1/meshnet/machines"));
            Assert.Equal(("POST", "Bearer token-7"), (register.Method, register.Authorization));
            Assert.Equal((MeshnetToggleState.Disabled, 0), (meshnet.Status, meshnet.MeshnetTabContainerViewModel.SelectedIndex));
        }
        finally
        {
            service.Stop();
            serviceContainer.Dispose();
        }
    }

    /// <summary>
    /// The traffic routing page's external devices tab (the API's peer, listed once the controller's MeshnetStateEvent
    /// reports Meshnet on, as the settings say; the routing disclaimer accepted before): a device's Start routing (its
    /// row's button) connects through that device, the side panel's connection card shows its Connecting to Meshnet
    /// screen, and the connect reaches the service, whose refusal comes back. The side panel's row of that device (listed
    /// once the user has a Meshnet subscription and the controller reports Meshnet on, online as the service reports
    /// it) routes through it again (its Connect button) with no prompt to turn Meshnet off. Routing through it once more
    /// leaves one recent of it. The two settings are put back.
    /// </summary>
    [Fact]
    public async Task RoutingThroughAMeshnetDeviceShowsTheCardsMeshnetScreen()
    {
        using var api = new MeshnetApi();
        var windows = new Windows();
        await using var app = await ConnectionTests.App.Start(register: b =>
        {
            b.RegisterInstance<IWindowManager>(windows);
            ConnectionTests.NoAnalyticsLibrary(b);
            b.Register(c => new MeshnetApiClient(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = api.Address })).As<IMeshnetApiClient>().SingleInstance();
        });
        var settings = app.Container.Resolve<IAppSettingsManager>();
        var (disclaimerShown, meshnetEnabled) = (settings.Get().MeshnetTrafficRoutingDisclaimerShown, settings.Get().IsMeshnetEnabled);
        try
        {
            settings.Save(s => { s.MeshnetTrafficRoutingDisclaimerShown = true; s.IsMeshnetEnabled = true; });
            var card = app.Container.Resolve<LorbeRel.Application.ViewModels.Connection.ConnectionStateContainerViewModel>();
            var page = app.Container.Resolve<LorbeRel.Application.ViewModels.Meshnet.TrafficRouting.MeshnetTrafficRoutingMainViewModel>();
            await ((IActivate)page).ActivateAsync();
            var tabs = page.TrafficRoutingTabContainer;
            await tabs.ActivateItemAsync(tabs.Items[1]); // the view's tab choice
            var external = Assert.IsType<LorbeRel.Application.ViewModels.Meshnet.Lists.TrafficRouting.MeshnetExternalTrafficRoutingListViewModel>(tabs.ActiveItem);
            // The app runs as LorbeRel.exe: the in-app notifications (a MeshnetStateEvent handler) read its WPF resources.
            using var appEntryAssembly = new AppEntryAssembly();
            await app.Container.Resolve<IEventFacade>().PublishAsync(new MeshnetStateEvent(MeshnetState.Enabled));
            var phone = Assert.Single(external.Devices, d => external.UntypedFilter(d)); // the rows its view shows

            await external.StartRouting(phone);

            await app.Until(() => card.ActiveItem is LorbeRel.Application.ViewModels.Connection.States.Connecting.ConnectingToMeshnetViewModel);
            await app.Until(() => app.ServiceConnects.Contains("phone"));
            await app.Until(() => app.States.SkipWhile(s => s != LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Connecting).Contains(LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected));

            var bus = app.Container.Resolve<IEventFacade>();
            var user = app.Container.Resolve<CurrentUser>().User();
            await app.Container.Resolve<CurrentUser>().OnUserChangedAsync(new User(user.Id, user.VpnCredentials, user.Name,
                [.. user.Subscriptions, new Subscription(DateTime.UtcNow.AddYears(-1), DateTime.UtcNow.AddDays(30), ServiceType.Meshnet)]));
            await bus.PublishAsync(new MeshnetPeerStatusChangedEvent(new(LorbeRel.Core.Models.Vpn.VpnState.Connected, "phone")));
            var sidePanel = app.Container.Resolve<SidePanelServersViewModel>();
            await bus.PublishAsync(new MeshnetStateChanged(MeshnetState.Enabled, false));
            await IpcTestWait.For(() => sidePanel.Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().Any(d => d.IsTrafficRoutingPossible));

            await sidePanel.Elements.OfType<MeshnetDeviceSidePanelItemViewModel>().First().Connect();

            await app.Until(() => app.ServiceConnects.Count(s => s == "phone") == 2);
            // The dialogs shown are the service's refusals (the exit node's connection failed), not the prompt to turn Meshnet off.
            Assert.DoesNotContain(windows.Shown, w => ((LorbeRel.Application.ViewModels.MessageBoxes.Dialogs.ConfirmationDialogViewModel)w).Title
                == LorbeRel.Core.Extensions.TranslationKeysExtensions.GetValue(LorbeRel.Resources.TranslationKeys.TranslationKeyMeshnetDisableMeshnetNow));

            // The service's reports of the tunnel through the phone (as its callback brings them): each Connected is recorded
            // by the recents (a handler of the state, run before this subscription); routing again keeps one recent of it.
            var (node, connected) = ((await app.Container.Resolve<IExitNodesServers>().Servers()).Single(), 0);
            bus.Subscribe<BrareVan.LorbeRel.Vpn.Contracts.Notifications.VpnConnectionStateChanged>((e, _) => Task.FromResult(e.State.State == LorbeRel.Core.Models.Vpn.VpnState.Connected ? ++connected : 0));
            Task Reports(LorbeRel.Core.Models.Vpn.VpnState state) => bus.Publish(new LorbeRel.Core.Messages.Connection.VpnConnectionServiceStatusChanged(node, state, TimeSpan.Zero, Guid.Empty));
            await Reports(LorbeRel.Core.Models.Vpn.VpnState.Connected);
            await app.Until(() => connected == 1);
            await Reports(LorbeRel.Core.Models.Vpn.VpnState.Disconnected);
            await external.StartRouting(phone);
            await app.Until(() => app.ServiceConnects.Count == 3 && app.States.Count(s => s == LorbeRel.Core.Models.VpnProxy.VpnStateProxy.Disconnected) == 3);
            await Reports(LorbeRel.Core.Models.Vpn.VpnState.Connected);
            await app.Until(() => connected == 2);
            Assert.Single(await app.Container.Resolve<LorbeRel.Core.Interfaces.RecentsServers.IRecentsManager>().GetRecents(), r => r.Name == "phone");
        }
        finally
        {
            settings.Save(s => { s.MeshnetTrafficRoutingDisclaimerShown = disclaimerShown; s.IsMeshnetEnabled = meshnetEnabled; });
        }
    }

    /// <summary>
    /// The client service started; discovery looks only at the pipe given (another process's pipe that does not answer
    /// holds each look for the client's connect timeout).
    /// </summary>
    private static async Task<(LorbeRel.Startup.MelranexContainer Container, LorbeRel.Service.Service Service)> StartService(Func<LorbeRel.Service.Service, string> pipe)
    {
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        var container = LorbeRel.Service.Configuration.ServiceContainerBuilder.Build(LorbeRel.Service.Logging.ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var service = container.ResolveWithoutLifeTimeScope<LorbeRel.Service.Service>();
        Melranex.Communication.Ipc.Annotations.IpcOptions.Instance.PipesPattern = pipe(service);
        await service.Start();
        return (container, service);
    }
}
