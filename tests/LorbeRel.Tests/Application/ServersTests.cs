using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.ServerPicker;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

public class ServersTests
{
    // The server list API: answers with the given servers.
    public sealed class ServerListApi(params ServerDescription[] servers) : IServers
    {
        public Task<ServerDescription[]> Servers() => Task.FromResult(servers);
    }

    // The user's dedicated IPs come from the account API: this user has none.
    public sealed class NoDedicatedIp : IUserDedicatedIpProvider
    {
        public bool UserHasDedicatedIps => false;
        public bool UserHasOneDedicatedIp => false;
        public bool UserHasMultipleDedicatedIps => false;
        public bool UserHasDedicatedIpServiceSubscription => false;
        public bool IsDedicatedIpServiceSubscriptionExpired => false;
        public DedicatedIPServer[] UserDedicatedIpServers => Array.Empty<DedicatedIPServer>();
        public Task<ServerDescription> GetConnectableDedicatedIpServer() => Task.FromResult<ServerDescription>(null!);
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

    private static ServerStore Servers()
    {
        var cache = new CachedServers(new ServerListApi(List), null!);
        var picker = new ServerPicker(null!, new PCAServerPicker(cache), NullLogger<ServerPicker>.Instance);
        return new ServerStore(picker, null!);
    }

    [Fact]
    public async Task ServerListIsBrowsedByCountryThenCity()
    {
        var store = Servers();

        var countries = await store.GetCountriesForCategoryByServerGroup(ServerGroup.Standard);
        Assert.Equal(new[] { "Germany", "France" }, countries.Select(c => c.CountryName).OrderByDescending(n => n));

        var cities = await store.GetCityForCategoryByServerGroupAndCountryID(ServerGroup.Standard, 81);
        Assert.Equal(new[] { "Berlin", "Frankfurt" }, cities.Select(c => c.CityName).OrderBy(n => n));
        Assert.Equal("fr", await store.GetCountryCode(74));

        // Less loaded servers come first; an overloaded one goes last.
        Assert.Equal(new[] { 1, 3, 4, 2 }, (await store.GetAll()).Select(s => s.ServerConnectRelatedInfo.Id));
    }

    [Fact]
    public async Task ServerListShowsCountriesAndItsSearchFindsCitiesAndNumberedServers()
    {
        var list = new ServerListProvider(Servers(), new NoDedicatedIp(), null!, null!, new CountryAliasProvider(), new InProcessEventFacade());
        await list.Handle(new UpdateServers(), CancellationToken.None);

        string[] Shown(string filter) => list.Source.Where(t => list.Options.Item.Filter.Predicate(t, filter))
            .Select(t => t switch
            {
                LorbeRel.Application.ViewModels.Servers.ServerList.Models.Country c => "country " + c.Name,
                LorbeRel.Application.ViewModels.Servers.ServerList.Models.City c => "city " + c.Name,
                LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server c => "server " + c.Name,
                _ => "group",
            }).Where(n => n != "group").OrderBy(n => n).ToArray();

        Assert.Equal(new[] { "country France", "country Germany" }, Shown(""));
        Assert.Equal(new[] { "city Berlin" }, Shown("berl"));
        Assert.Equal(new[] { "country Germany" }, Shown("germ"));
        Assert.Equal(new[] { "server France #12", "server Germany #12", "server Germany #120" }, Shown("#12"));
    }
}
