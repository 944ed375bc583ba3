/*
 * Coordinates with an optional country code, plus a fixed default location whose country code is
 * "US".
 */
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Infrastructure.IP;

public record struct Location(Coordinates Coordinates, string? CountryCode)
{
    public static Location Default => new(
        new Coordinates(
            latitude: 32.77859397576304,
            longitude: -96.80300999652735),
        CountryCode: "US");
}
