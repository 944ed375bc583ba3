using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Settings;

/// <summary>
/// The user turned analytics off; Source names the screen where it happened.
/// </summary>
public sealed record UserOptedOutFromAnalytics(string Source) : IEvent;
