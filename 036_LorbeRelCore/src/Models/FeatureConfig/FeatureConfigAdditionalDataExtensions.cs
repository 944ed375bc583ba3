using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorbeRel.Core.Models.FeatureConfig;

/// <summary>
/// Reads a feature's additional data (a Newtonsoft JObject from the feature config, or any plain
/// object) into a System.Text.Json model.
/// </summary>
public static class FeatureConfigAdditionalDataExtensions
{
    public static T? DeserializeProperty<T>(this object instance)
    {
        string json = instance is JToken token
            ? token.ToString(Formatting.None)
            : System.Text.Json.JsonSerializer.Serialize(instance);
        return System.Text.Json.JsonSerializer.Deserialize<T>(json);
    }
}
