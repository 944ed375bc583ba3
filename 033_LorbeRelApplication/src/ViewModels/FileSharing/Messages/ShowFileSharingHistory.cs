using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.FileSharing.Messages;

/// <summary>
/// Asks the file sharing tab container to show the transfer history tab.
/// </summary>
public sealed record ShowFileSharingHistory : IUiEvent;
