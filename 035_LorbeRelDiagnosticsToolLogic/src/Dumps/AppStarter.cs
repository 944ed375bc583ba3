/*
 * Launches an executable and exposes its exit as a task. The task completes with the exit code
 * cast to AppExitCodes when the process exits, completes with Failed when Process.Start returns
 * null, and faults when Start throws.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class AppStarter
{
    public Task<AppStarterResult> StartAndWaitUntilExitAsync(string executablePath)
    {
        var tcs = new TaskCompletionSource<AppStarterResult>();

        try
        {
            var process = Process.Start(executablePath);

            if (process is null)
            {
                tcs.TrySetResult(new AppStarterResult(AppExitCodes.Failed));
                return tcs.Task;
            }

            process.EnableRaisingEvents = true;
            process.Exited += (s, e) =>
            {
                // The code is cast directly, so 2 becomes ActivatedAndExited, while an unlisted
                // code such as 3 becomes an unnamed enum value.
                tcs.TrySetResult(new AppStarterResult((AppExitCodes)((Process)s).ExitCode));
            };
        }
        catch (Exception ex)
        {
            tcs.TrySetException(ex);
        }

        return tcs.Task;
    }
}

public class AppStarterResult
{
    public AppStarterResult(AppExitCodes exitCode)
    {
        Code = exitCode;
    }

    public AppExitCodes Code { get; }
}

public enum AppExitCodes
{
    Failed = -1,
    Exited = 0,
    UnexpectedExit = 1,
    ActivatedAndExited = 2
}
