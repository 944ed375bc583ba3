/*
 * Pairs coordinates with a country code, and Default returns a fixed coordinate pair tagged "US".
 */
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Core.Models.Location;

public record struct Location(Coordinates Coordinates, string CountryCode)
{
    public static Location Default => new(new Coordinates(32.77859397576304, -96.80300999652735), "US");
}
