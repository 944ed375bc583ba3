using System.Net;
using System.Net.Sockets;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.Services.Map;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared.AutoFac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Infrastructure.Servers.Api;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.ServerPicker;
using Microsoft.Extensions.Logging.Abstractions;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using ServerCountry = LorbeRel.Core.Models.Servers.Contracts.ServerCountry;
using ServerLocation = LorbeRel.Core.Models.Servers.Contracts.ServerLocation;
using ServerRegion = LorbeRel.Core.Models.Servers.Contracts.ServerRegion;
using Status = LorbeRel.Core.Models.Servers.Contracts.Status;

namespace LorbeRel.Tests.Application;

public class ServersTests
{
    // The server list API: answers with the given servers.
    public sealed class ServerListApi(params ServerDescription[] servers) : IServers
    {
        public Task<ServerDescription[]> Servers() => Task.FromResult(servers);
    }

    private static ServerDescription Server(int id, string name, int countryId, string country, int cityId, string city, int load = 10) =>
        new(new ServerConnectRelatedInfo(id, name, "10.2.0." + id, "key", Array.Empty<VpnCredentials>()),
            new MetaData(country, countryId, country[..2].ToLowerInvariant(), new[] { ServerGroup.Standard }, load, new Coordinates(0, 0),
                city, cityId, "1", new[] { VpnProtocol.Udp, VpnProtocol.Tcp }));

    public static readonly ServerDescription[] List =
    {
        Server(1, "Germany #12", 81, "Germany", 1, "Berlin"),
        Server(2, "Germany #120", 81, "Germany", 2, "Frankfurt", load: 100),
        Server(3, "Germany #7", 81, "Germany", 1, "Berlin"),
        Server(4, "France #12", 74, "France", 3, "Paris", load: 40),
    };

    /// <summary>The server list API on 127.0.0.1: answers v2/servers with the given list.</summary>
    public sealed class ServerListServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        public readonly Uri Address;

        public ServerListServer(ServerListPayload list)
        {
            using var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            Address = new Uri($"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/");
            socket.Stop();
            _listener.Prefixes.Add(Address.ToString());
            _listener.Start();
            _ = Serve(Encoding.UTF8.GetBytes(ApiJson.Serialize(list)));
        }

        private async Task Serve(byte[] body)
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                context.Response.StatusCode = context.Request.Url!.AbsolutePath == "/v2/servers" ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }

    internal static ServerListPayload Downloadable()
    {
        ServerLocation Location(int id, int countryId, string country, string city) =>
            new() { Id = id, Country = new ServerCountry { Id = countryId, Name = country, Code = country[..2], Region = new ServerRegion { Id = id, City = city } } };
        ServerV2 Server(int id, string name, int location) =>
            new() { Id = id, Name = name, Station = "10.3.0." + id, Load = 10, Status = Status.Online, GroupIDs = [11], LocationIDs = [location], Technologies = [new() { Id = 1, Status = Status.Online }] };
        return new ServerListPayload
        {
            Groups = [new() { Id = 11, Title = "Standard VPN servers" }],
            Technologies = [new() { Id = 1, Type = ServerTechnologyType.OpenvpnUdp }],
            Locations = [Location(1, 81, "Germany", "Berlin"), Location(2, 81, "Germany", "Frankfurt"), Location(3, 74, "France", "Paris")],
            Servers = [Server(1, "Germany #12", 1), Server(2, "Germany #120", 2), Server(3, "France #7", 3)],
        };
    }

    /// <summary>
    /// The side panel's server list (ServerListProvider, the source of ServerListViewModel's list) fills from the
    /// server list download (ServerProvider through FileBackedServers, ValidatedServers, VpnServers and
    /// CachedServers, as ServersInfrastructureModule registers them, the API address pointed at the stand-in),
    /// and a search text narrows it.
    /// </summary>
    [Fact]
    public async Task SidePanelListShowsTheDownloadedServersUnderTheirCountriesAndItsSearchNarrowsIt()
    {
        using var api = new ServerListServer(Downloadable());
        var settings = LoginLogoutTests.StoredSettings(Directory.CreateTempSubdirectory("lorberel-servers-").FullName);
        var featureConfig = new ServiceCollection().AddOptions().BuildServiceProvider()
            .GetRequiredService<IOptionsMonitor<LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig>>();
        var tokens = new Lazy<IUserTokenProvider>(() => new PersistentUserTokenProvider(null!, settings, NullLogger<PersistentUserTokenProvider>.Instance));
        var download = new FileBackedServers(new ServerProvider(new HttpRequestProcessor(tokens, new HttpClient { BaseAddress = api.Address })),
            new BinarySerializedServersFile(new BrareVan.LorbeRel.Infrastructure.Serialization.JsonSerializer(), featureConfig, NullLogger<BinarySerializedServersFile>.Instance), null!);
        var cache = new CachedServers(new VpnServers(new ValidatedServers(download)), download);
        var user = new SignedInUser();
        var store = new ServerStore(new ServerPicker(null!, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance), user);
        var dedicatedIp = new UserDedicatedIpProvider(user, store);
        var bus = new InProcessEventFacade();
        var provider = new ServerListProvider(store, dedicatedIp, null!, null!, new CountryAliasProvider(), bus);
        await provider.Handle(new UpdateServers(), CancellationToken.None);

        // ServerListViewModel.Data (WPF-bound) groups the provider's Source and filters it with the provider's
        // Options, the search text as the filter.
        string[] Shown(string search) => provider.Source.Where(t => provider.Options.Item.Filter.Predicate(t, search)).Select(t => t switch
        {
            Country c => c.Name + ": " + string.Join(", ", c.Cities.SelectMany(city => city.Servers).Select(s => s.Name).Order()),
            City c => "city " + c.Name,
            LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server c => "server " + c.Name,
            _ => "",
        }).Where(n => n != "").Order().ToArray();

        var all = new[] { "France: France #7", "Germany: Germany #12, Germany #120" };
        Assert.Equal(all, Shown(""));
        Assert.Equal(new[] { "city Frankfurt" }, Shown("frank"));
        Assert.Equal(new[] { "server Germany #12", "server Germany #120" }, Shown("#12"));
        Assert.Equal(all, Shown(""));
    }

    /// <summary>
    /// The map tab's pins: the server list and VPN state messages, published on the bus, reach the one
    /// PinsService that UIModule registers and the map's item provider reads (registered by the message scan
    /// alone, each message got a new one and the map never saw a pin); the connected city's pin turns Connected.
    /// </summary>
    [Fact]
    public async Task MapPinOfTheConnectedCityTurnsConnectedThroughTheBus()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        builder.RegisterModule<LorbeRel.Configuration.Ioc.Core.ServersModule>();
        // The servers cache and its server groups as ServersInfrastructureModule registers them, the server list API standing in.
        builder.RegisterInstance(new CachedServers(new ServerListApi(List), null!)).As<ICachedServers>();
        builder.RegisterType<ServerTypeGroups>().AsImplementedInterfaces().SingleInstance();
        builder.Singletons()
            .Add<BrareVan.LorbeRel.Vpn.Services.VpnConnectionStateService, BrareVan.LorbeRel.Vpn.Contracts.Interfaces.IVpnConnectionStateService>()
            .Add<PinsService, IPinsService>(null, false, true, false);
        using var container = builder.Build();
        var pins = container.Resolve<IPinsService>();
        var changed = new List<string>();
        pins.PinStateChanged += (_, e) => changed.Add(e.Pin.OriginalName + " " + e.Pin.State);

        var bus = container.Resolve<IEventFacade>();
        await bus.Publish(new UpdateServers());
        await bus.Publish(new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, List[0], new UiConnectParameters(), Guid.NewGuid())));

        Assert.Equal(new[] { "Berlin Connected" }, changed);
    }
}
