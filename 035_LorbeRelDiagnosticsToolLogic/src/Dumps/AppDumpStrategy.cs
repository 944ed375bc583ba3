/*
 * Waits for the app to crash and then compresses the dump it leaves. Execute turns on local dumps
 * for the app executable and starts watching the dumps folder before it launches the app, so an
 * early dump is not missed. It then waits until a dump has appeared and the app has exited, or
 * until the Canceller fires. The dump is then compressed beside itself with a .zip extension.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using LorbeRel.Shared;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class AppDumpStrategy(DumpManager dumpManager, DumpCompressionManager compressor, AppStarter appStarter, string dumpsFolder, string appExeLocation, ILogger<AppDumpStrategy> logger)
{
    private readonly string _appExeName = Path.GetFileName(appExeLocation);

    public async Task Execute(Canceller canceler)
    {
        dumpManager.EnableDumps(_appExeName, dumpsFolder);

        logger.LogInformation("Waiting until app dump is written");
        var token = canceler.Token;
        var appDump = dumpManager.GetDumpFileAsync(_appExeName, dumpsFolder, token);

        logger.LogInformation("Starting app");
        // The continuation runs only when the launch task completes normally. Exit codes -1, 0 and
        // 1 cancel the wait, since the logs report that no dump was created. Code 2, meaning an
        // existing window was activated, keeps waiting for a dump from the running instance. Any
        // other code matches no case and neither logs nor cancels.
        var appStarterTask = appStarter.StartAndWaitUntilExitAsync(appExeLocation)
            .ContinueWith(async task =>
                {
                    var result = await task;

                    switch (result.Code)
                    {
                        case AppExitCodes.Failed:
                            logger.LogInformation("Failed to start application. Dump didn't created");
                            canceler.Cancel();
                            break;
                        case AppExitCodes.ActivatedAndExited:
                            logger.LogInformation("Application already running - application window activated");
                            break;
                        case AppExitCodes.Exited:
                            logger.LogInformation("App has exited normally. Dump didn't created");
                            canceler.Cancel();
                            break;
                        case AppExitCodes.UnexpectedExit:
                            logger.LogInformation("App terminated unexpectedly. Dump didn't created");
                            canceler.Cancel();
                            break;
                    }
                }, TaskContinuationOptions.OnlyOnRanToCompletion);

        logger.LogInformation("Waiting for action, that invokes app crash, then app dump will be created");

        // The Canceller token is read once before the app starts, so a wait begun before Cancel ends
        // when Cancel is called.
        await Task.WhenAny(
            Task.WhenAll(appDump, appStarterTask),
            token.AsTask()
        );

        // Throws OperationCanceledException when the app ended without a dump or the caller
        // cancelled.
        token.ThrowIfCancellationRequested();

        logger.LogInformation("Successfully written dump file");

        var fileResult = await appDump;
        var zipFileLocation = System.IO.Path.ChangeExtension(fileResult.Path, "zip");

        await compressor.CompressAsync(fileResult.Path, zipFileLocation, canceler.Token);
    }
}
