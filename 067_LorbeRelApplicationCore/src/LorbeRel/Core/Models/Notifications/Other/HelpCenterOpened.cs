using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

/// <summary>
/// The help center was opened; Source names the screen it was opened from, when the caller gives one.
/// </summary>
public sealed class HelpCenterOpened : IEvent
{
    public HelpCenterOpened()
    {
    }

    public HelpCenterOpened(string source)
    {
        Source = source;
    }

    public string? Source { get; }
}
