using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

/// <summary>
/// Published once the app has started with no signed-in user.
/// </summary>
public sealed record ApplicationSuccessfulyStartedWithUserLoggedOut : IEvent;
