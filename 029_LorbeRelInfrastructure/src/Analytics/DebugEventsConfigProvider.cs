/*
 * Tags developer events with a fixed namespace value when initialized. It also lists the context
 * paths to collect and turns dictionaries into JSON. The first path is built from the live context
 * key and points at the namespace value that Initialize sets. JSON output uses options built once
 * in the constructor, so enums come out as their names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Infrastructure.Analytics.ContextInitializers;
using Json = System.Text.Json;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Infrastructure.Analytics;

public interface IDebugEventsConfigProvider
{
    List<string> GetDeveloperContextPaths();
    string GetArbitraryJsonPayload(Dictionary<string, object> payloadData);
}

public class DebugEventsConfigProvider :
    IDebugEventsConfigProvider,
    IAnalyticsContextInitializer
{
    private readonly IBridaLiaDeveloperEvents _developerEvents;
    private readonly Json.JsonSerializerOptions _serializerSettings;

    public DebugEventsConfigProvider(IBridaLiaDeveloperEvents developerEvents)
    {
        _developerEvents = developerEvents;
        _serializerSettings = CreateJsonSerializerOptions();
    }

    /// <summary>
    /// Completes synchronously, because setting the context string is its only work.
    /// </summary>
    public Task Initialize()
    {
        _developerEvents.SetEventContextString("namespace", "lorberel-windows");
        return Task.CompletedTask;
    }

    public List<string> GetDeveloperContextPaths()
    {
        // A new list is built on each call; for example, a context key "ctx" gives
        // "ctx.namespace", followed by three fixed wildcard patterns.
        return new List<string>
        {
            _developerEvents.GetContextKey() + ".namespace",
            "application.*",
            "device.*",
            "user.bridalia.*"
        };
    }

    public string GetArbitraryJsonPayload(Dictionary<string, object> payloadData)
    {
        // Relies on the shared options, so any enum value in the dictionary is written as its
        // name, not its number.
        return Json.JsonSerializer.Serialize(payloadData, _serializerSettings);
    }

    private static Json.JsonSerializerOptions CreateJsonSerializerOptions()
    {
        return new Json.JsonSerializerOptions
        {
            Converters = { new Json.Serialization.JsonStringEnumConverter() }
        };
    }
}
