/*
 * Implements IFile by forwarding to System.IO.File and FileInfo, and adds a bulk delete for the
 * files in one folder that match a pattern. The bulk delete keeps going past files it cannot
 * delete and sends an error report for each one. It stops between files when cancellation is
 * requested.
 */
using Microsoft.Extensions.Logging;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Infrastructure.Files;

public sealed class FileWrapper : IFile
{
    private readonly ILogger<FileWrapper> _logger;

    public FileWrapper(ILogger<FileWrapper> logger)
    {
        _logger = logger;
    }

    public bool Exists(string path)
    {
        return File.Exists(path);
    }

    public void Copy(string sourceFileName, string destFileName)
    {
        File.Copy(sourceFileName, destFileName);
    }
    public void Delete(string path)
    {
        File.Delete(path);
    }

    public void DeleteFiles(string folderPath, string pattern, CancellationToken ct)
    {
        // Only the top folder is searched, and only per-file deletes are caught, so a failure to
        // enumerate the folder itself propagates to the caller.
        var files = Directory.EnumerateFiles(folderPath, pattern);

        foreach (var file in files)
        {
            // Cancellation is checked before each file, so a delete already under way is finished
            // first.
            if (ct.IsCancellationRequested)
            {
                return;
            }

            try
            {
                File.Delete(file);
                _logger.LogDebug("File {FileName} was deleted.", Path.GetFileName(file));
            }
            catch (Exception ex)
            {
                _logger.LogErrorReport(new FileWrapperException($"Failed to delete file, {Path.GetFileName(file)} is locked or inaccessible.", ex).StampStackTrace(), "Failed to delete file.");
            }
        }
    }

    public long GetLength(string path)
    {
        // FileInfo.Length throws when the file does not exist, so callers need an existing path.
        var fileInfo = new FileInfo(path);
        return fileInfo.Length;
    }
}

public sealed class FileWrapperException : Exception
{
    public FileWrapperException(string message, Exception inner) : base(message, inner)
    {

    }
}
