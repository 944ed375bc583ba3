/*
 * After startup, deletes log files older than ten days from two folders: the local app data logs
 * folder and a logs folder under common application data. OnAfterStartup starts the cleanup
 * without awaiting it, so startup does not wait for file deletion.
 */
using Liberation.OS.FileSystem;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;
using System.IO;

namespace LorbeRel.Application.Services.LogCleanUp;

public sealed class LogCleanUpService : IAfterStartup
{
    private const string AppName = "LorbeRel";
    private const string LogsFolderName = "logs";
    private const int DaysToDelete = 10;

    public async Task OnAfterStartup()
    {
        CleanUpLogs().SafeIgnore();
    }

    private static async Task CleanUpLogs()
    {
        var dirName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            AppName,
            LogsFolderName);

        // If the first folder cannot be enumerated, the exception ends the task before the second
        // folder is cleaned.
        DeleteFiles(ApplicationPaths.LocalAppDataLogs);
        DeleteFiles(dirName);
    }

    private static void DeleteFiles(string dirName)
    {
        // A file created 11 days ago falls before this cutoff and is deleted, while one created 9
        // days ago is kept.
        var endDateTime = DateTime.UtcNow.AddDays(-DaysToDelete);

        // Only files directly in the folder are listed, not files in subfolders.
        Directory.EnumerateFiles(dirName)
            .Select(f => new FileInfo(f))
            .Where(f => f.CreationTimeUtc < endDateTime)
            .ForEach(f => ReparsePointAwareDeleter.DeleteFile(f.FullName));
    }
}
