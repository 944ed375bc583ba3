/*
 * Immutable bundle tying a specialty group to the country, city and server chosen within it,
 * usable wherever a VPN or connection target is expected.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class SpecialtyGroupSpecification : IVpnTarget, IConnectionTarget
{
    public SpecialtyGroup Group { get; }

    public Country Country { get; }

    public City City { get; }

    public Server Server { get; }

    public SpecialtyGroupSpecification(
        SpecialtyGroup group,
        Country country,
        City city,
        Server server)
    {
        Group = group;
        Country = country;
        City = city;
        Server = server;
    }
}
