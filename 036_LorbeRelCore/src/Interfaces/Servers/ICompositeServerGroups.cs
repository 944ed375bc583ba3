/*
 * Creates a country grouping or a category grouping of servers.
 */
namespace LorbeRel.Core.Interfaces.Servers;

public interface ICompositeServerGroups
{
    ICountriesServerGroups CreateCountries();

    ICategoriesServerGroups CreateCategories();
}
