using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// The meshnet enabled setting was saved.
/// </summary>
public record IsMeshnetEnabledSettingSave : IEvent;
