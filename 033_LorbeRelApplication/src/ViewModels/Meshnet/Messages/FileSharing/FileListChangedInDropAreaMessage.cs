/*
 * UI event carrying the drop area's current file list, compared in order against each device's
 * last sent files.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing
{
    public readonly struct FileListChangedInDropAreaMessage : IUiEvent
    {
        public FileListChangedInDropAreaMessage(string[] items) => Items = items;

        public string[] Items { get; }
    }
}
