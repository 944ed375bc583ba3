/*
 * Converts an object to another type by serializing it to JSON and deserializing that text.
 */
using System.Text.Json;

namespace Liberation.Vpn.Telio;

public static class TelioExtensions
{
    public static T ConvertViaTextJson<T>(this object instance)
    {
        return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(instance));
    }
}
