using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

/// <summary>
/// The details of a referrer in the web activity list were opened; Source names the list.
/// </summary>
public sealed class ThreatProtectionReferrerDetailsClicked(string source) : IEvent
{
    public string Source { get; } = source;
}
