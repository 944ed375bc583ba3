/*
 * Keeps the last JSON node passed to Set and returns it from Get.
 */
using System.Text.Json.Nodes;
using BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;
using LorbeRel.Core.Interfaces.FeatureConfig.AdditionalData;

namespace LorbeRel.FeatureConfig.AdditionalData;

public class LibTelioConfigStorage : ILibTelioConfigStorage
{
    private JsonNode _config;

    public bool Set(JsonNode config)
    {
        _config = config;
        // A null node still replaces the stored one but returns false.
        return config is not null;
    }

    public JsonNode Get() => _config;
}
