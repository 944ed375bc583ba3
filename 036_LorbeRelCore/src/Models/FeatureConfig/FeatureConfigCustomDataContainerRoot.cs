/*
 * JSON root type whose single property binds to a key named exactly CustomDataContainer.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.FeatureConfig;

public class FeatureConfigCustomDataContainerRoot
{
    [JsonPropertyName("CustomDataContainer")]
    public CustomDataContainer CustomDataContainer { get; set; }
}
