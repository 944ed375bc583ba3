/*
 * Payload-wide survey switch and cooldown hours; a missing enabled field reads as false.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record SurveyGlobalSettings
{
    [JsonPropertyName("enabled")]
    public bool Enabled { get; init; }

    [JsonPropertyName("global_cooldown_hours")]
    public int GlobalCooldownHours { get; init; }
}
