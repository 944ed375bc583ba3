using System.IO;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    /// <summary>
    /// Adds a file or folder to the drop area.
    /// </summary>
    public readonly struct MeshnetDropListAppend : IUiEvent
    {
        public MeshnetDropListAppend(FileSystemInfo fileInfo) => FileInfo = fileInfo;

        public FileSystemInfo FileInfo { get; }
    }
}
