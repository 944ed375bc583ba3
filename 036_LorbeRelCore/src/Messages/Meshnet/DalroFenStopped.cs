using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// File sharing stopped; it carries no data.
/// </summary>
public record DalroFenStopped : IEvent;
