/*
 * City record whose City property maps to the JSON name "name".
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerRegion
{
    [JsonPropertyName("name")]
    public string City { get; set; }

    public int Id { get; set; }
}
