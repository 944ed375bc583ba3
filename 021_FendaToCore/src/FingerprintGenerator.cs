/*
 * Hashes the user email, joined directly to the cached device attributes, into a 40-character
 * lowercase SHA-1 hex string.
 */
namespace FendaTo.Core;

using FendaTo.Core;
using FendaTo.Core.Models;

public static class FingerprintGenerator
{
    public static string Generate(string userEmail)
    {
        var deviceAttributes = DevicePropertiesGetter.GetDeviceAttributes();
        var raw = userEmail + deviceAttributes;
        var hashString = HashingString.GetHashSha1(raw);

        return hashString;
    }
}
