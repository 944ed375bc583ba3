using System;

namespace BrareVan.LorbeRel.Infrastructure.States;

/// <summary>
/// Marks a method of a subscriber that <see cref="Extensions.StateRegistryExtensions.AutoSubscribe"/>
/// calls with the key whenever one of the named states changes.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class StateEventAttribute : Attribute
{
    public StateEventAttribute(string key, string[]? additionalKeys = null)
    {
        Keys = additionalKeys is null ? new[] { key } : [key, .. additionalKeys];
    }

    public string[] Keys { get; }
}
