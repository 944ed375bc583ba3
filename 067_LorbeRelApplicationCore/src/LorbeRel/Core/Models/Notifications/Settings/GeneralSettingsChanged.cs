using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

/// <summary>
/// A general settings switch was changed: which one (Property) and its new position (Value).
/// </summary>
public sealed class GeneralSettingsChanged(string property, bool value) : IEvent
{
    public string Property { get; } = property;

    public bool Value { get; } = value;
}
