/*
 * Projects longitude and latitude onto pixel positions of the flat map image using the Mercator
 * formula. The horizontal position is linear in longitude, and the vertical position comes from
 * the log-tangent of latitude.
 */
using System;
using LorbeRel.Application.ViewModels.Map;
using LorbeRel.Core.Models.Geo;

namespace LorbeRel.Application.UIServices.Map;

public static class CoordinateConverter
{
    public const double MercatorMaxLongitudeDegree = 180;
    /// <summary>
    /// Mercator y grows without bound toward ±90°, so latitude is capped at ±85.
    /// </summary>
    public const double MercatorMaxLatitudeDegree = 85;

    public static PointDouble ConvertMercatorToCartesian(Coordinates mercatorCoordinates, MapConfiguration mapConfiguration)
    {
        // After validation, x maps longitude linearly onto 0..MapWidth and adds the shift. With
        // width 640 and shift -19.48, longitude 0 gives 640·180/180/2 = 320, then 320 % 640 = 320,
        // so x = 300.52. Longitude 180 gives 640, which wraps to 0.
        ValidateMercatorCoordinates(mercatorCoordinates);

        /*
         * The mercator projection mathematical model is used for coordinates conversion
         */

        var x = mapConfiguration.MapWidth *
            (mercatorCoordinates.Longitude + MercatorMaxLongitudeDegree) /
            MercatorMaxLongitudeDegree / 2 %
            mapConfiguration.MapWidth +
            mapConfiguration.LongitudeShift;

        // Multiplying by π/180 converts degrees to radians.
        var latitudeRadian = mercatorCoordinates.Latitude * Math.PI / MercatorMaxLongitudeDegree;

        var latitudeShiftRadian = Math.PI / 4;
        var mercatorShift = latitudeShiftRadian + latitudeRadian / 2;
        var mercatorY = Math.Log(Math.Tan(mercatorShift));

        // Latitude 0 gives mercatorY 0 and y = MapHeight/2 = 320; northern latitudes give smaller
        // y. Dividing by 2π with MapWidth keeps both axes on one scale.
        var y = mapConfiguration.MapHeight / 2.0 - mapConfiguration.MapWidth * mercatorY / (2 * Math.PI);

        return new PointDouble(x, y);
    }

    private static void ValidateMercatorCoordinates(Coordinates coordinates)
    {
        if (Math.Abs(coordinates.Longitude) > MercatorMaxLongitudeDegree ||
            Math.Abs(coordinates.Latitude) > MercatorMaxLatitudeDegree)
        {
            throw new ArgumentException("Mercator coordinates should fall into range: longitude:[-180:180], latitude:[-85:85]");
        }
    }
}
