using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// File sharing started; it carries no data.
/// </summary>
public record DalroFenStarted : IEvent;
