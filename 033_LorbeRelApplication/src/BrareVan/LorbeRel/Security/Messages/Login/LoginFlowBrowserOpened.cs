using System;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Messages.Login;

/// <summary>
/// The browser was opened for sign-in.
/// </summary>
public sealed class LoginFlowBrowserOpened : IEvent
{
    public DateTime Timestamp { get; init; } = DateTime.UtcNow;
}
