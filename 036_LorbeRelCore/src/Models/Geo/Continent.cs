/*
 * Lists six continents with implicit values NorthAmerica 0 through Oceania 5.
 */
namespace LorbeRel.Core.Models.Geo
{
    public enum Continent
    {
        NorthAmerica,
        SouthAmerica,
        Europe,
        Africa,
        Asia,
        Oceania
    }
}
