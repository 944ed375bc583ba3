using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Other;

/// <summary>
/// Published once the app has started with a signed-in user.
/// </summary>
public sealed record ApplicationSuccessfullyStartedWithUserLoggedIn : IEvent;
