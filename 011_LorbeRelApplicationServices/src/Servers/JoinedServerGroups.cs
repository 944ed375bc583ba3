/*
 * Hands the same server-type grouping to new Countries and Categories views. Every Create call
 * returns a fresh instance rather than a shared one.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.Services.Servers;

public class JoinedServerGroups
    : ICompositeServerGroups
{
    private readonly IServerTypeGroups _serverTypeGroups;

    public JoinedServerGroups(IServerTypeGroups serverTypeGroups)
    {
        _serverTypeGroups = serverTypeGroups;
    }

    public ICountriesServerGroups CreateCountries()
    {
        return new Countries(_serverTypeGroups);
    }

    public ICategoriesServerGroups CreateCategories()
    {
        return new Categories(_serverTypeGroups);
    }
}
