using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.FileSharing;

/// <summary>
/// The folder received files are saved to was changed.
/// </summary>
public record MeshnetDownloadsLocationChanged : IEvent;
