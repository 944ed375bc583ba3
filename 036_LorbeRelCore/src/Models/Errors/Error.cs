/*
 * JSON error envelope: the errors key holds one ErrorMessage object, null if absent.
 */
#nullable enable
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.Errors;

public class Error
{
    [JsonPropertyName("errors")]
    public ErrorMessage? Message { get; set; }
}
