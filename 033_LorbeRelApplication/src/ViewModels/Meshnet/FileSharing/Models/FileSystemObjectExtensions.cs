/*
 * Helpers that turn file-system entries into the FileSystemObject records used for sending, and
 * that filter those records by whether their paths can be sent.
 */
using System.Collections.Generic;
using System.IO;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Controls.Controls.DragAndDrop;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing.Models;

public static class FileSystemObjectExtensions
{
    /// <summary>
    /// Wraps one entry in a one-element array. A DirectoryInfo becomes Folder, and any other
    /// FileSystemInfo becomes File.
    /// </summary>
    public static FileSystemObject[] ToFileSystemObjects(this FileSystemInfo info)
    {
        var fileSystemObject = new FileSystemObject
        {
            Path = info.FullName,
            Type = info is DirectoryInfo ? FileSystemObjectType.Folder : FileSystemObjectType.File,
        };
        return new[]
        {
            fileSystemObject,
        };
    }

    /// <summary>
    /// Evaluated lazily, so nothing is checked until the result is enumerated. errorAction runs
    /// once for each rejected path as it is reached, and enumerating the result twice reports the
    /// errors twice.
    /// </summary>
    internal static IEnumerable<FileSystemObject> WhereIsValid(this IEnumerable<FileSystemObject> fileInfos, System.Action<SendError> errorAction)
    {
        foreach (var info in fileInfos)
        {
            var sendError = info.Path.GetSendError();
            if (sendError == SendError.NoError)
            {
                yield return info;
            }
            else
            {
                errorAction(sendError);
            }
        }
    }
}
