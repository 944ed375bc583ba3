using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// Tells the UI an app update was downloaded.
/// </summary>
public sealed record UpdateDownloadedMessageV2 : IUiEvent;
