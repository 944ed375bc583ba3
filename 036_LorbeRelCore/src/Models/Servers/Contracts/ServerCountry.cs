/*
 * Country record for server locations; its Region property is read from and written to the JSON
 * name "city".
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerCountry
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Code { get; set; }

    [JsonPropertyName("city")]
    public ServerRegion Region { get; set; }
}
