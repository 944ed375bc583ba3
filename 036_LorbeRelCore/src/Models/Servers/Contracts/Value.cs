/*
 * Id and string pair. A member cannot be named Value inside class Value, so ValueValue carries the
 * JSON name "value".
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class Value
{
    public int Id { get; set; }

    [JsonPropertyName("value")]
    public string ValueValue { get; set; }
}
