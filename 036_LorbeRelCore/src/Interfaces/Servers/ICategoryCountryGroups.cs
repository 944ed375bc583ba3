namespace LorbeRel.Core.Interfaces.Servers;

/// <summary>
/// The countries that have servers in one category, as server groups.
/// </summary>
public interface ICategoryCountryGroups : IServerGroups
{
}
