/*
 * Turns events into JSON and back, letting through only types from assemblies registered with the
 * validator. Each direction finds the concrete type at run time, either from the object or from a
 * name inside the JSON, and checks it with the validator before System.Text.Json runs. One shared
 * options instance writes public fields as well as properties, and enums as their names.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Infrastructure.EventSourcing.Validation;

internal record NotificationEnvelope(string TypeName, string JsonPayload);

public record EventEnvelope(string MessageType);

public sealed class EventSerializer : IEventSerializer
{
    private readonly IEventValidator _eventValidator;
    /// <summary>
    /// Built once and reused by every call.
    /// </summary>
    private readonly JsonSerializerOptions _serializerSettings = BuildSerializerSettings();

    public EventSerializer(IEventValidator eventValidator)
    {
        _eventValidator = eventValidator;
        // Registers the assembly holding Event and the assembly holding EventValidator; types from
        // any other assembly are refused.
        _eventValidator.AddValidType<Event>();
        _eventValidator.AddValidType<EventValidator>();
    }

    public string Serialize<T>(T eventInstance) where T : Event
    {
        // Uses the runtime type rather than T, so properties of a derived event are written too.
        var sentType = _eventValidator.GetObjectValidatedType(eventInstance);

        return SerializeInstance(eventInstance, sentType);
    }

    public string SerializeWithTypeEnvelope<T>(T theEvent)
    {
        var sentType = _eventValidator.GetObjectValidatedType(theEvent);
        var eventJson = SerializeInstance(theEvent, sentType);
        // The inner JSON is kept as a string, so it appears escaped inside the outer object; the
        // assembly-qualified name lets Type.GetType find the type again later.
        var outerEnvelope = new NotificationEnvelope(sentType.AssemblyQualifiedName, eventJson);
        var eventEnvelopeJson = SerializeInstance(outerEnvelope, typeof(NotificationEnvelope));

        return eventEnvelopeJson;
    }

    public Event DeserializeEvent(string jsonOfEvent)
    {
        // Only MessageType is read at first, and names match case-sensitively because the options
        // do not turn on case-insensitive matching.
        var eventEnvelope = JsonSerializer.Deserialize<EventEnvelope>(jsonOfEvent, _serializerSettings)
                            ?? throw new InvalidDataException("Invalid event payload.");

        if (eventEnvelope.MessageType == null)
        {
            throw new InvalidDataException("Invalid event payload.");
        }

        var sentType = _eventValidator.ValidatedNamedType(eventEnvelope.MessageType);

        // The whole text is read a second time as the resolved type; a resolved type not derived
        // from Event yields null through the as cast.
        return JsonSerializer.Deserialize(jsonOfEvent, sentType, _serializerSettings) as Event;
    }

    public T DeserializeWithEnvelope<T>(string jsonOfEvent)
    {
        var outerEnvelope = JsonSerializer.Deserialize<NotificationEnvelope>(jsonOfEvent, _serializerSettings);
        // Reverses SerializeWithTypeEnvelope: TypeName picks and checks the type, then the
        // embedded payload string is parsed.
        var desiredType = _eventValidator.ValidatedNamedType(outerEnvelope.TypeName);

        return (T)JsonSerializer.Deserialize(outerEnvelope.JsonPayload, desiredType, _serializerSettings);
    }

    public bool IsNotificationEvent(string item)
    {
        var notificationEnvelope = JsonSerializer.Deserialize<NotificationEnvelope>(item, _serializerSettings);

        // Plain event JSON has no TypeName, so it binds as null and this returns false; malformed
        // JSON throws JsonException instead.
        return notificationEnvelope != null && !string.IsNullOrWhiteSpace(notificationEnvelope.TypeName);
    }

    private string SerializeInstance(object instance, Type instanceType)
    {
        return JsonSerializer.Serialize(instance, instanceType, _serializerSettings);
    }

    private static JsonSerializerOptions BuildSerializerSettings()
    { 
        return new JsonSerializerOptions
        {
             IncludeFields = true,
             Converters = { new JsonStringEnumConverter() }
        };
    }
}
