/*
 * Holds a settable, nullable current location.
 */
using LorbeRel.Core.Models.Location;

namespace LorbeRel.Core.Interfaces.IP;

public interface ILocationProvider
{
    Location? CurrentLocation { get; set; }
}
