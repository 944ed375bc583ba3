/*
 * Server location with coordinates and a country. The coordinate setters clamp input to valid
 * degree ranges.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerLocation
{
    private double _lat;
    private double _longitude;

    [JsonPropertyName("latitude")]
    public double Lat
    {
        get => _lat;
        // A value above 90 stores 90 and one below -90 stores -90, so 95 reads back as 90. NaN
        // fails both comparisons and is stored unchanged.
        set
        {
            if (value > 90)
            {
                _lat = 90;
            }
            else if (value < -90)
            {
                _lat = -90;
            }
            else
            {
                _lat = value;
            }
        }
    }

    [JsonPropertyName("longitude")]
    public double Long
    {
        get => _longitude;
        // Clamped to -180 through 180 in the same way, so -200 reads back as -180.
        set
        {
            if (value > 180)
            {
                _longitude = 180;
            }
            else if (value < -180)
            {
                _longitude = -180;
            }
            else
            {
                _longitude = value;
            }
        }
    }

    public ServerCountry Country { get; set; }

    public int Id { get; set; }
}
