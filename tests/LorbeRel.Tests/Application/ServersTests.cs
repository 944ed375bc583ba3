using System.Net;
using LorbeRel.Infrastructure.Api;
using Autofac;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.Servers.Version2;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using City = LorbeRel.Application.ViewModels.Servers.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country;
using ServerCountry = LorbeRel.Core.Models.Servers.Contracts.ServerCountry;
using ServerLocation = LorbeRel.Core.Models.Servers.Contracts.ServerLocation;
using ServerRegion = LorbeRel.Core.Models.Servers.Contracts.ServerRegion;
using Status = LorbeRel.Core.Models.Servers.Contracts.Status;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ServersTests
{
    /// <summary>
    /// The servers API on 127.0.0.1: v2/servers answers the list; v1/servers/recommendations the listed
    /// servers of the asked country (the first of them all without one), once Answer is set when a test
    /// holds it back; v1/servers by id that server. Requests keeps each request's path and query.
    /// </summary>
    public sealed class ServersApi : IDisposable
    {
        private readonly ApiStandIn _server;
        private readonly ServerListPayload _list;
        public readonly List<string> Requests = new();
        public TaskCompletionSource? Answer;
        public Uri Address => _server.Address;

        /// <param name="specialty">The list also holds an obfuscated server in Berlin and a dedicated IP server in Amsterdam.</param>
        public ServersApi(bool specialty = false)
        {
            _list = List(specialty);
            _server = new ApiStandIn(Serve);
        }

        /// <summary>
        /// The app's API client, as ApiModule registers it, on this server's address (the code names no
        /// setting for it).
        /// </summary>
        public void Register(ContainerBuilder builder)
        {
            builder.Register(c => new HttpRequestProcessor(c.Resolve<Lazy<IUserTokenProvider>>(), new HttpClient { BaseAddress = Address }))
                .As<IHttpRequestProcessor>().SingleInstance();
        }

        private static ServerListPayload List(bool specialty)
        {
            ServerLocation Location(int id, int countryId, string country, string city) =>
                new() { Id = id, Country = new ServerCountry { Id = countryId, Name = country, Code = country[..2], Region = new ServerRegion { Id = id, City = city } } };
            ServerV2 Server(int id, string name, int location) => new()
            {
                Id = id, Name = name, Station = "192.0.2." + id, Load = 10, Status = Status.Online, GroupIDs = [(int)ServerGroup.Standard], LocationIDs = [location],
                Technologies = [new() { Id = 35, Status = Status.Online, Metadata = [new() { Name = "public_key", Value = "p" + id }] },
                    new() { Id = 3, Status = Status.Online }, new() { Id = 5, Status = Status.Online }],
            };
            var list = new ServerListPayload
            {
                Groups = [new() { Id = (int)ServerGroup.Standard, Title = "Standard VPN servers" }],
                Technologies = [new() { Id = 35, Type = ServerTechnologyType.ValsaLiaUdp }, new() { Id = 3, Type = ServerTechnologyType.OpenvpnUdp },
                    new() { Id = 5, Type = ServerTechnologyType.OpenvpnTcp }],
                Locations = [Location(1, 81, "Germany", "Berlin"), Location(2, 81, "Germany", "Frankfurt"), Location(3, 74, "France", "Paris")],
                Servers = [Server(7, "Germany #7", 1), Server(12, "Germany #12", 1), Server(120, "Germany #120", 2), Server(42, "France #42", 3)],
            };
            if (specialty)
            {
                var obfuscated = Server(55, "Germany #55", 1);
                obfuscated.GroupIDs = [(int)ServerGroup.Obfuscated];
                obfuscated.Technologies = [new() { Id = 15, Status = Status.Online }];
                var dedicatedIp = Server(77, "Netherlands #77", 4);
                dedicatedIp.GroupIDs = [(int)ServerGroup.DedicatedIp];
                list.Groups = [.. list.Groups, new() { Id = (int)ServerGroup.Obfuscated, Title = "Obfuscated Servers" }, new() { Id = (int)ServerGroup.DedicatedIp, Title = "Dedicated IP" }];
                list.Technologies = [.. list.Technologies, new() { Id = 15, Type = ServerTechnologyType.OpenvpnXorUdp }];
                list.Locations = [.. list.Locations, Location(4, 153, "Netherlands", "Amsterdam")];
                list.Servers = [.. list.Servers, obfuscated, dedicatedIp];
            }

            return list;
        }

        private async Task<(int, object?)> Serve(HttpListenerRequest request, string _)
        {
            lock (Requests) Requests.Add(WebUtility.UrlDecode(request.Url!.PathAndQuery));
            var servers = ConverterV2ToServersArray.Convert(_list);
            object? body = request.Url.AbsolutePath switch
            {
                "/v2/servers" => _list,
                "/v1/servers/recommendations" => request.QueryString["filters[country_id]"] is { } country
                    ? servers.Where(s => s.Locations[0].Country.Id.ToString() == country).ToArray()
                    : servers.Take(1).ToArray(),
                "/v1/servers" => servers.Where(s => s.Id.ToString() == request.QueryString["filters[servers.id]"]).ToArray(),
                _ => null,
            };
            if (request.Url.AbsolutePath == "/v1/servers/recommendations" && Answer != null)
            {
                await Answer.Task;
            }

            return (body == null ? 404 : 200, body);
        }

        public void Dispose() => _server.Dispose();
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
    /// The side panel's server list (ServerListViewModel)
    /// fills on UpdateServers from the server cache as the start's modules register it, which downloads the
    /// list from the API address (a stand-in), and the panel's search bar (SearchBarViewModel) narrows it.
    /// </summary>
    [Fact]
    public async Task SidePanelListShowsTheDownloadedServersUnderTheirCountriesAndItsSearchNarrowsIt()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-servers-").FullName);
        using var api = new ServersApi();
        await using var container = ClientContainer.Build(api.Register);
        var list = container.Resolve<ServerListViewModel>();
        var searchBar = container.Resolve<LorbeRel.Application.ViewModels.Search.SearchBarViewModel>();
        await ((Caliburn.Micro.IActivate)list).ActivateAsync();
        // UpdateServers' first handler on the bus, the search overlay's list (SearchServerListProvider), merges on
        // WPF's Dispatcher (ShellDispatcher), so the publish stops there: the list's own provider gets it here.
        await container.Resolve<ServerListProvider>().Handle(new UpdateServers(), CancellationToken.None);

        string[] Shown(string search)
        {
            searchBar.SearchValue = search;
            return list.Data.SelectMany(g => g).Select(t => t switch
            {
                Country c => c.Name + ": " + string.Join(", ", c.Cities.SelectMany(city => city.Servers).Select(s => s.Name).Order()),
                City c => "city " + c.Name,
                LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server c => "server " + c.Name,
                var other => other.GetType().Name,
            }).Order().ToArray();
        }

        var all = new[] { "France: France #42", "Germany: Germany #12, Germany #120, Germany #7", "SpecialtyGroup" };
        Assert.Equal(all, Shown(""));
        Assert.Equal(new[] { "city Frankfurt" }, Shown("frank"));
        Assert.Equal(new[] { "server Germany #12", "server Germany #120" }, Shown("#12"));
        Assert.Equal(all, Shown(""));
    }

    /// <summary>
    /// The side panel's server list shows one popup at a time: a country's popup opened over another's
    /// replaces it, and closing it (its Close, as its button does) leaves no popup behind.
    /// </summary>
    [Fact]
    public async Task ClosingACountryPopupOpenedOverAnotherLeavesNoPopup()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-servers-").FullName);
        using var api = new ServersApi();
        await using var container = ClientContainer.Build(api.Register);
        var list = container.Resolve<ServerListViewModel>();
        await ((Caliburn.Micro.IActivate)list).ActivateAsync();
        // As above: the list's own provider gets UpdateServers here.
        await container.Resolve<ServerListProvider>().Handle(new UpdateServers(), CancellationToken.None);
        var countries = list.Data.SelectMany(g => g).OfType<Country>().ToArray();

        await list.ShowPopupCommand.ExecuteAsync(new ServerListViewModel.ShowConnectionPopupCommandParameters(countries.Single(c => c.Name == "France"), LorbeRel.Core.Models.Analytics.ConnectionSource.SidePanel, null!));
        await list.ShowPopupCommand.ExecuteAsync(new ServerListViewModel.ShowConnectionPopupCommandParameters(countries.Single(c => c.Name == "Germany"), LorbeRel.Core.Models.Analytics.ConnectionSource.SidePanel, null!));
        var germany = (LorbeRel.Application.ViewModels.Servers.ServerList.Popups.CountryServerPopupViewModel)list.ActiveItem;
        germany.Close();

        await LorbeRel.Tests.Ipc.IpcTestWait.For(() => list.ActiveItem != germany);
        Assert.Null(list.ActiveItem);
    }

    /// <summary>
    /// The server groups by category (Categories, as ServersModule registers it) over the downloaded list:
    /// each country of a category counts its cities (Germany's Berlin and Frankfurt, France's Paris).
    /// </summary>
    [Fact]
    public async Task ACategorysCountriesCountTheirCities()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-servers-").FullName);
        using var api = new ServersApi();
        await using var container = ClientContainer.Build(api.Register);
        await container.Resolve<LorbeRel.Core.Interfaces.Servers.ICachedServers>().Servers();

        var categories = await container.Resolve<LorbeRel.Core.Interfaces.Servers.ICategoriesServerGroups>().Groups();
        var standard = Assert.Single(categories, c => ((LorbeRel.Application.Services.Servers.Category)c).ServerGroup == ServerGroup.Standard);
        var countries = (await standard.Groups()).Cast<LorbeRel.Core.Interfaces.Servers.ICategoryCountryGroup>();

        Assert.Equal(new[] { "France 1", "Germany 2" }, countries.Select(c => c.Name + " " + c.CityCount).Order());
    }

    /// <summary>
    /// The map tab's pins: the one PinsService that UIModule registers and the map's item provider reads
    /// takes the server list (downloaded from the API stand-in) and the VPN state; the connected city's
    /// pin turns Connected.
    /// </summary>
    [Fact]
    public async Task MapPinOfTheConnectedCityTurnsConnected()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-servers-").FullName);
        using var api = new ServersApi();
        await using var container = ClientContainer.Build(api.Register);
        var pins = container.Resolve<LorbeRel.Application.Services.Map.IPinsService>();
        var changed = new List<string>();
        pins.PinStateChanged += (_, e) => changed.Add(e.Pin.OriginalName + " " + e.Pin.State);

        // On the bus UpdateServers first reaches the search overlay's list (WPF's Dispatcher): the pins' own
        // handlers run.
        await ((BrareVan.Communication.InProcess.IUiEventHandler<UpdateServers>)pins).Handle(new UpdateServers(), CancellationToken.None);
        var berlin = (await container.Resolve<LorbeRel.Core.Interfaces.Servers.ICachedServers>().Servers()).First(s => s.MetaData.CityName == "Berlin");
        await ((BrareVan.Communication.InProcess.IEventHandler<VpnConnectionStateChanged>)pins).Handle(
            new VpnConnectionStateChanged(new VpnConnectionState(VpnState.Connected, berlin, new UiConnectParameters(), Guid.NewGuid())), CancellationToken.None);

        Assert.Equal(new[] { "Berlin Connected" }, changed);
    }
}
