/*
 * Prepares for and awaits local crash dumps of a named executable. EnableDumps registers the dumps
 * folder for that executable in the registry. GetDumpFileAsync creates the folder if needed and
 * waits for the first new dump file in it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpManager(
    DirectoryWatcher watcher,
    DumpRegistry dumpRegistry,
    ILogger<DumpManager> logger)
{
    public async Task<FileResult> GetDumpFileAsync(string exeName, string dumpsDirectory, CancellationToken token)
    {
        watcher.EnsureDirectoryExist(dumpsDirectory);

        // The filter matches names that start with exeName, ignoring case, and end in ".dmp", with
        // case respected. For exeName "app.exe" it accepts "APP.exe.4412.dmp" but not
        // "app.exe.4412.DMP".
        var result = await watcher
            .WatchUntilFileCreated(
                dumpsDirectory,
                f => f.StartsWith(exeName, StringComparison.OrdinalIgnoreCase) &&
                     f.EndsWith(".dmp"),
                token);

        logger.LogInformation("Dump file is being written to {resultPath}", result.Path);

        return result;
    }

    public void EnableDumps(string exeName, string dumpsDirectory)
    {
        if (dumpRegistry.IsDumpsEnabled(exeName, dumpsDirectory) is false)
        {
            dumpRegistry.SetDump(exeName, dumpsDirectory);
            logger.LogInformation("Turned on memory dump reporting for {exeName}", exeName);
        }
    }
}
