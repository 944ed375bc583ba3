using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.ThreatProtection;

/// <summary>
/// The set of active threat protection features changed; readers fetch the new list.
/// </summary>
public sealed record ActiveProtectionsListChangedMessage : IUiEvent;
