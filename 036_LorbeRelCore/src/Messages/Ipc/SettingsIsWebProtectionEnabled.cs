namespace LorbeRel.Core.Messages.Ipc;
using BrareVan.Communication.Pipes.PubSub;

/// <summary>
/// Query carries no arguments; the bool reply is the web protection setting.
/// </summary>
public record SettingsIsWebProtectionEnabled : IQueryRequest<bool>;
