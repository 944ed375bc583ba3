/*
 * Immutable pairing of coordinates and a country code; the constructor checks countryCode with
 * Guard.NotEmpty before either property is assigned.
 */
using LorbeRel.Core.Models.Geo;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Authentication;

public class Location
{
    public Location(Coordinates coordinates, string countryCode)
    {
        Guard.NotEmpty(countryCode, nameof(countryCode), null);
        Coordinates = coordinates;
        CountryCode = countryCode;
    }

    public Coordinates Coordinates { get; }
    public string CountryCode { get; }
}
