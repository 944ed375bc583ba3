/*
 * Root of the survey configuration: a schema version, a global settings object created by default,
 * and a feature list that defaults to empty.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public record SurveyConfig
{
    [JsonPropertyName("schema_version")]
    public int SchemaVersion { get; init; }

    [JsonPropertyName("global")]
    public SurveyGlobalSettings Global { get; init; } = new SurveyGlobalSettings();

    [JsonPropertyName("features")]
    public IReadOnlyList<SurveyFeature> Features { get; init; } = [];
}
