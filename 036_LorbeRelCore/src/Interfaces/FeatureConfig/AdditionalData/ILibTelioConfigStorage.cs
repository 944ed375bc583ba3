/*
 * Stores and reads a LibTelio configuration as a JSON node; Set returns a success flag.
 */
using System.Text.Json.Nodes;

namespace LorbeRel.Core.Interfaces.FeatureConfig.AdditionalData;

public interface ILibTelioConfigStorage
{
    bool Set(JsonNode config);
    JsonNode Get();
}
