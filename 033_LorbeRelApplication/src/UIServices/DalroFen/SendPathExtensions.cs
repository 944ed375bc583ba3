using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.DalroFen.Utilities;

namespace LorbeRel.Application.UIServices.DalroFen;

/// <summary>
/// Checks on the paths a user picks before they are sent: each path on its own, and the whole set
/// against the transfer limits (1000 files, folders five levels deep).
/// </summary>
public static class SendPathExtensions
{
    private const int MaxFileCount = 1000;
    private const int MaxTraversalDepth = 5;

    public static bool ExistsFileOrDir(this string path) => File.Exists(path) || Directory.Exists(path);

    /// <summary>
    /// NoError for an existing file, or a folder with something in it, that is not a link.
    /// </summary>
    public static SendError GetSendError(this string path)
    {
        if (Directory.Exists(path))
        {
            var directory = new DirectoryInfo(path);
            if (directory.LinkTarget is not null)
            {
                return SendError.FolderIsSymlink;
            }

            return directory.EnumerateFileSystemInfos().Any() ? SendError.NoError : SendError.FolderIsEmpty;
        }

        if (File.Exists(path))
        {
            return new FileInfo(path).LinkTarget is not null ? SendError.FileIsSymlink : SendError.NoError;
        }

        return SendError.PathNotFound;
    }

    public static string ToErrorMessage(this SendError error) => error switch
    {
        SendError.FolderIsEmpty => "File sharing: the folder is empty and was not sent",
        SendError.FolderIsSymlink => "File sharing: the folder is a link and was not sent",
        SendError.FileIsSymlink => "File sharing: the file is a link and was not sent",
        SendError.PathNotFound => "File sharing: the path was not found and was not sent",
        _ => $"File sharing: path refused ({error})",
    };

    /// <summary>
    /// Lazy: the valid paths are yielded and errorAction runs once per refused path as the sequence
    /// is enumerated.
    /// </summary>
    public static IEnumerable<string> WhereIsValid(this IEnumerable<string> paths, Action<SendError> errorAction)
    {
        foreach (var path in paths)
        {
            var sendError = path.GetSendError();
            if (sendError == SendError.NoError)
            {
                yield return path;
            }
            else
            {
                errorAction(sendError);
            }
        }
    }

    /// <summary>
    /// The number of files the paths hold: one per file, every file below a folder.
    /// </summary>
    public static int GetFileCount(this IEnumerable<string> paths) =>
        paths.Sum(path => Directory.Exists(path)
            ? DirectoryScanning.ScanDirectory(path, int.MaxValue, int.MaxValue).Files.Length
            : 1);

    /// <summary>
    /// Whether the paths, on top of the limit files already chosen, stay within the file count and
    /// no folder is deeper than allowed.
    /// </summary>
    public static bool IsValidCountAndDepth(this IEnumerable<string> paths, int limit = 0)
    {
        var remaining = MaxFileCount - limit;
        foreach (var path in paths)
        {
            if (Directory.Exists(path))
            {
                var (files, error) = DirectoryScanning.ScanDirectory(path, Math.Max(remaining, 0), MaxTraversalDepth);
                if (error is DirectoryScanError.FileCountExceeded or DirectoryScanError.TraversalDepthExceeded)
                {
                    return false;
                }

                remaining -= files.Length;
            }
            else
            {
                remaining--;
            }

            if (remaining < 0)
            {
                return false;
            }
        }

        return true;
    }
}
