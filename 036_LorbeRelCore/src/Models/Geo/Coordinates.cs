using System;

namespace LorbeRel.Core.Models.Geo;

/// <summary>
/// Stored as float, so the doubles passed in lose precision.
/// </summary>
public struct Coordinates
{
    /// <summary>
    /// The constant names are swapped: this value converts degrees to radians, and the code uses it
    /// that way.
    /// </summary>
    private const double RadiansToDegreesRatio = Math.PI / 180.0; // 1 degree = 0.0174532925 radians
    private const double DegreesToRadiansRatio = 180.0 / Math.PI; // 1 radian = 57.29577951308232 degrees

    /// <summary>
    /// Narrows both values to float.
    /// </summary>
    public Coordinates(double latitude, double longitude)
    {
        Latitude = (float)latitude;
        Longitude = (float)longitude;
    }

    public float Latitude { get; set; }

    public float Longitude { get; set; }

    /// <summary>
    /// Get distance between two coordinates in kilometers.
    /// </summary>
    /// <param name="coordinates">Coordinates to which distance should be calculated.</param>
    /// <returns>Distance in kilometers.</returns>
    public double DistanceKilometers(Coordinates coordinates)
    {
        // Spherical law of cosines. Example: two points on the equator 1 degree of longitude apart
        // give acos(cos(0.01745)) × 6370.69, about 111.2 km.
        var currentRad = Latitude * RadiansToDegreesRatio;
        var pointRad = coordinates.Latitude * RadiansToDegreesRatio;
        var diff = (Longitude - coordinates.Longitude) * RadiansToDegreesRatio;

        // When the points are identical, rounding can push the argument just above 1, and Acos
        // then returns NaN.
        return Math.Acos(Math.Sin(currentRad) * Math.Sin(pointRad) + Math.Cos(currentRad) * Math.Cos(pointRad) * Math.Cos(diff)) *
               6370.693485653058; // Radius of the Earth in kilometers
    }

    /// <summary>
    /// Exact float comparison, with no tolerance.
    /// </summary>
    public static bool operator ==(Coordinates left, Coordinates right)
    {
        return left.Latitude.Equals(right.Latitude) && left.Longitude.Equals(right.Longitude);
    }

    public static bool operator !=(Coordinates left, Coordinates right)
    {
        return !left.Latitude.Equals(right.Latitude) || !left.Longitude.Equals(right.Longitude);
    }
}
