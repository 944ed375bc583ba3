/*
 * Converts an enum to and from lower snake_case JSON strings using two lookup tables built once
 * per enum type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.SurveyEngine;

public sealed class SurveyEnumConverter<TEnum> : JsonConverter<TEnum> where TEnum : struct, Enum
{
    /// <summary>
    /// Each member's ToString goes through the snake-case policy, so a member named SingleChoice
    /// maps to single_choice.
    /// </summary>
    private static readonly Dictionary<TEnum, string> NamesByValue = Enum.GetValues<TEnum>()
        .ToDictionary(value => value, value => JsonNamingPolicy.SnakeCaseLower.ConvertName(value.ToString()));

    private static readonly Dictionary<string, TEnum> ValuesByName = NamesByValue
        .ToDictionary(pair => pair.Value, pair => pair.Key);

    public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return reader.TokenType switch
        {
            JsonTokenType.String => ValuesByName.GetValueOrDefault(reader.GetString()),
            JsonTokenType.Null => default,
            _ => throw new JsonException($"Expected a string value for {typeof(TEnum).Name} but got {reader.TokenType}."),
        };
    }

    public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
    {
        // Undefined values, such as a cast integer, are written via ToString, and Read maps that
        // text back to default.
        writer.WriteStringValue(NamesByValue.TryGetValue(value, out var name)
            ? name
            : value.ToString());
    }
}
