using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Servers;

/// <summary>
/// Tells the server lists to reload; has no payload.
/// </summary>
public sealed record UpdateServersMessage : IUiEvent;
