/*
 * A follow-up question with an optional hint; Question defaults to empty and Hint to null.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record FollowUp
{
    [JsonPropertyName("question")]
    public string Question { get; init; } = string.Empty;

    [JsonPropertyName("hint")]
    public string Hint { get; init; }
}
