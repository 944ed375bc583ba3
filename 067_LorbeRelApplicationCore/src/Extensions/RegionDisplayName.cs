/*
 * Builds display labels of the form "outer (inner)". A City gives its country name followed by the
 * city name, e.g. "Spain (Madrid)". CategoryCity gives its group name and CountryName, and
 * CategoryCountry gives its group name and Name.
 */
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.Core.Services.Servers;

namespace LorbeRel.Application.Core.Extensions;

public static class RegionDisplayName
{
    public static string ToRegionDisplayName(this City city)
    {
        return string.Concat(city.CountryName, " (", city.Name, ")");
    }
    
    public static string ToRegionDisplayName(this CategoryCity city)
    {
        return string.Concat(city.GroupName, " (", city.CountryName, ")");
    }

    public static string ToRegionDisplayName(this CategoryCountry categoryCountry)
    {
        return string.Concat(categoryCountry.GroupName, " (", categoryCountry.Name, ")");
    }
}
