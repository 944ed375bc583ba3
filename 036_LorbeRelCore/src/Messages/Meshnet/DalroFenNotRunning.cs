using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Meshnet;

/// <summary>
/// A file transfer was attempted while file sharing was not running.
/// </summary>
public record DalroFenNotRunning : IEvent;
