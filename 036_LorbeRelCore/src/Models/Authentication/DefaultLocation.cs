/*
 * Location preset that needs no arguments, fixing its coordinates and the country code "US".
 */
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Core.Models.Authentication;

public sealed class DefaultLocation : Location
{
    public DefaultLocation()
        : base(new Coordinates(32.77859397576304, -96.80300999652735), "US")
    {
    }
}
