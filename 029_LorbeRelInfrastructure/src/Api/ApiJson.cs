using System;
using System.Linq;
using System.Net.Http;
using BrareVan.LorbeRel.Http;
using LorbeRel.Core.Common;
using Newtonsoft.Json;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// What the API clients share: the HttpClient on the API base address with the app's headers, and
/// the JSON of the contracts, which are annotated for one of two serializers: those with
/// System.Text.Json names go through it, the rest through Json.NET. An empty body reads as the
/// type's default.
/// </summary>
internal static class ApiJson
{
    /// <summary>
    /// Enums travel as their names (the breach scanner's "pending"/"verified").
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions SystemTextJsonOptions = new()
    {
        Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() }
    };

    public static HttpClient CreateApiClient() => new HttpClientBuilder()
        .WithFixedBaseAddress(Consts.DefaultBaseUrl)
        .WithHeaderConfig(c =>
        {
            c.Version = typeof(ApiJson).Assembly.GetName().Version?.ToString() ?? string.Empty;
            c.IsApp = true;
        })
        .Build();

    public static string Serialize(object body) => UsesSystemTextJson(body.GetType())
        ? System.Text.Json.JsonSerializer.Serialize(body, body.GetType(), SystemTextJsonOptions)
        : JsonConvert.SerializeObject(body);

    public static T? Deserialize<T>(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return default;
        }

        return UsesSystemTextJson(typeof(T))
            ? System.Text.Json.JsonSerializer.Deserialize<T>(json, SystemTextJsonOptions)
            : JsonConvert.DeserializeObject<T>(json);
    }

    private static bool UsesSystemTextJson(Type type)
    {
        Type element = type.IsArray ? type.GetElementType()! : type.IsGenericType ? type.GetGenericArguments()[0] : type;
        return element.GetProperties().Any(p => p.IsDefined(typeof(System.Text.Json.Serialization.JsonPropertyNameAttribute), true));
    }
}
