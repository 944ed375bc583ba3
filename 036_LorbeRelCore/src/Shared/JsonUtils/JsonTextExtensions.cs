using System.Text.Json;

namespace LorbeRel.Shared.JsonUtils
{
    /// <summary>
    /// Shared-source helper: an object's JSON text, written by System.Text.Json with the
    /// object's own JsonPropertyName names (logging, and the dedup key of equal values).
    /// </summary>
    internal static class JsonTextExtensions
    {
        public static string ToJsonText<T>(this T value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
