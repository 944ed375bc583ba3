/*
 * Builds SpecialityEntries from the array of all servers and an array of country identities that
 * gives the ordering.
 */
using LorbeRel.Application.Services.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface ICalroRioObfuscatedTabSourceHelper
{
    SpecialityEntries BuildSpecialityEntries(ServerDescription[] allServers, CountryIdentity[] countryOrderings);
}
