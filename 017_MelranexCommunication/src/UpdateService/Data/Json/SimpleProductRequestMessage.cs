/*
 * Carries a product's name and version as a JSON request, serialized under the keys "name" and
 * "version".
 */
using Newtonsoft.Json;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Simple product request
/// </summary>
public class SimpleProductRequestMessage : JsonMessage
{
    [JsonProperty("name")]
    public string Name { get; set; }
        
    [JsonProperty("version")]
    public string Version { get; set; }
}
