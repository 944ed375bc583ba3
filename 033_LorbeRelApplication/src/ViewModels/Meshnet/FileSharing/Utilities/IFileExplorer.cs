/*
 * Two ways to open a shared file: by session id and optional file id, or from an item in the
 * transfer tree.
 */
using System;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;

public interface IFileExplorer
{
    void Open(Guid sessionId, string? fileId);

    void OpenFromTree(TransferableItemModel transferItem);
}
