/*
 * Turns FileSystemWatcher Created events into a task that completes with the full path of the
 * first new file whose name passes the filter, or is cancelled through the token.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DirectoryWatcher
{
    private readonly Func<FileSystemWatcher> _watcherFactory;

    public DirectoryWatcher()
    {
        _watcherFactory = () => new FileSystemWatcher();
    }

    public void EnsureDirectoryExist(string directory)
    {
        if (Directory.Exists(directory) is false)
        {
            Directory.CreateDirectory(directory);
        }
    }

    public Task<FileResult> WatchUntilFileCreated(string directory, Func<string, bool> fileFilter, CancellationToken token)
    {
        var tcs = new TaskCompletionSource<FileResult>();
        // Cancelling only cancels the task and does not stop the watcher; a later match is ignored
        // because TrySetResult fails on a finished task.
        token.Register(() => tcs.TrySetCanceled());

        var watcher = _watcherFactory();
        watcher.Path = directory;
        watcher.Created += (s, e) =>
        {
            if (fileFilter(e.Name))
            {
                tcs.TrySetResult(new FileResult(e.FullPath));
            }
        };

        try
        {
            // Errors from starting the watch fault the returned task rather than throwing to the
            // caller.
            watcher.EnableRaisingEvents = true;
        }
        catch (Exception ex)
        {
            tcs.SetException(ex);
        }
        
        return tcs.Task;
    }
}
