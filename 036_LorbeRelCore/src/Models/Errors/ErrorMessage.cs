/*
 * Code and optional message of an API error, read from the code and message keys.
 */
#nullable enable
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Errors;

public class ErrorMessage
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    [JsonPropertyName("message")]
    public string? Message { get; set; }
}
