using System.Text.Json;

namespace ThreatProtectionService.Core.Helpers;

public static class TextJsonUtilities
{
    /// <summary>
    /// Reads JSON with System.Text.Json; an empty text gives the type's default.
    /// </summary>
    public static T? DeserializeJson<T>(string json)
    {
        return string.IsNullOrWhiteSpace(json) ? default : JsonSerializer.Deserialize<T>(json);
    }
}
