/*
 * Projects longitude and latitude in degrees onto a flat map with the Mercator formula, scaled by
 * the configuration's initial width and height, after rejecting points outside ±180° longitude or
 * ±85° latitude.
 */
using System;
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Map;
using PointDouble = LorbeRel.Core.Models.Map.PointDouble;

namespace LorbeRel.Application.Core.Services.Map;

public static class CoordinateConverter
{
    public const double MercatorMaxLongitudeDegree = 180.0;
    public const double MercatorMaxLatitudeDegree = 85.0;

    public static PointDouble ConvertMercatorToCartesian(Coordinates mercatorCoordinates, MapConfiguration mapConfiguration)
    {
        ValidateMercatorCoordinates(mercatorCoordinates);

        // With InitialWidth 640 and LongitudeShift -19.48, longitude 0 gives 640*180/360 = 320 and
        // then 300.52, and the modulo maps longitude 180 to the same x as -180.
        var x = (mapConfiguration.InitialWidth * (mercatorCoordinates.Longitude + MercatorMaxLongitudeDegree) / 360.0) % mapConfiguration.InitialWidth + mapConfiguration.LongitudeShift;
        var latitudeInRadians = mercatorCoordinates.Latitude * Math.PI / MercatorMaxLongitudeDegree;
        // Latitude 0 gives ln(tan(π/4)) = 0, so y is InitialHeight/2 = 320, and northern latitudes
        // get smaller y.
        var y = mapConfiguration.InitialHeight / 2 - mapConfiguration.InitialWidth * Math.Log(Math.Tan(Math.PI / 4 + latitudeInRadians / 2)) / (2 * Math.PI);

        return new PointDouble(x, y);
    }

    private static void ValidateMercatorCoordinates(Coordinates coordinates)
    {
        if (Math.Abs(coordinates.Longitude) > MercatorMaxLongitudeDegree || Math.Abs(coordinates.Latitude) > MercatorMaxLatitudeDegree)
        {
            throw new ArgumentException(
                $"Mercator coordinates should fall into range: longitude:[-{MercatorMaxLongitudeDegree}:{MercatorMaxLongitudeDegree}], latitude:[-{MercatorMaxLatitudeDegree}:{MercatorMaxLatitudeDegree}]");
        }
    }
}
