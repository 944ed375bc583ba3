/*
 * Extension method that converts the contract DedicatedServer into the view-model type: a null
 * Name or a missing Location becomes an empty string, while CityCode stays null and the display
 * names are left empty.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;

internal static class DedicatedServerMapper
{
    public static DedicatedServer Map(this BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer from)
    {
        return new DedicatedServer
        {
            Uuid = from.Uuid,
            Name = from.Name ?? string.Empty,
            Status = from.Status,
            CountryName = from.Location?.Country.Name ?? string.Empty,
            CountryCode = from.Location?.Country.Code ?? string.Empty,
            CityName = from.Location?.Country.City.Name ?? string.Empty,
            CityCode = from.Location?.Country.City.Identifier,
        };
    }
}
