/*
 * Bundles one specialty group with a chosen country, city and server into a single VPN and
 * connection target. All four references are set at construction and exposed as read-only.
 */
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using IVpnTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IVpnTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;

public class SpecialtyGroupSpecification : IVpnTarget, IConnectionTarget
{
    public SpecialtyGroup Group { get; }
    public Country Country { get; }
    public City City { get; }
    public Server Server { get; }

    /// <summary>
    /// Stores each argument as given, with no null checks.
    /// </summary>
    public SpecialtyGroupSpecification(SpecialtyGroup group, Country country, City city, Server server)
    {
        Group = group;
        Country = country;
        City = city;
        Server = server;
    }
}
