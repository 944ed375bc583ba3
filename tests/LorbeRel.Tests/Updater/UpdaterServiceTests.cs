/*
 * Drives the updater service through UpdaterRun, which registers a product and provides a setup
 * made of the given bytes. It follows the service's callbacks to the product: update found, setup
 * downloaded, install failed, install done. Each callback completes a TaskCompletionSource that
 * the test awaits with a one-minute limit. What the found and downloaded callbacks return decides
 * how far each flow goes. The install tests use setups that are shell scripts, made executable
 * when they are downloaded.
 */
using System.Text;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Data.Json;
using UpdaterWindowsService.Internals;

namespace LorbeRel.Tests.Updater;

public class UpdaterServiceTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromMinutes(1);

    /// <summary>
    /// Turns a completion source into a product callback that records the first message it gets and
    /// answers success, so the service carries on as if the product accepted.
    /// </summary>
    private static Func<T, Task<RpcResult>> Into<T>(TaskCompletionSource<T> done) => message =>
    {
        done.TrySetResult(message);
        return Task.FromResult(RpcResult.Success());
    };

    /// <summary>The product takes the update and the stored setup is made executable, as on Windows the .exe is.</summary>
    private static void TakeTheUpdate(UpdaterRun run)
    {
        // Accepting the found update lets the service go on to download it.
        run.Product.OnUpdatesFound = _ => Task.FromResult(RpcResult.Success());
        run.Product.OnUpdatesDownloaded = message =>
        {
            // Gives the owner read, write and execute permission on the downloaded file, so the
            // shell script can be started as a program.
            File.SetUnixFileMode(message.Path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return Task.FromResult(RpcResult.Success());
        };
    }

    [Fact]
    public async Task CheckReadsTheFeedAndTellsTheProductAnUpdateWasFound()
    {
        // Uses the file-based certificate check with an empty setup; this test stops before any
        // download.
        using var run = new UpdaterRun(FileCertificateVerificator.Create(), []);
        await run.Register();
        var found = new TaskCompletionSource<UpdateFoundMessage>();
        // The product turns the update down, so the service goes no further.
        run.Product.OnUpdatesFound = message =>
        {
            found.TrySetResult(message);
            return Task.FromResult(RpcResult.Failure(ErrorCode.Unknown));
        };

        // The check itself succeeds even though the product turns the update down.
        Assert.True((await run.CheckForUpdates()).IsSuccess);

        var message = await found.Task.WaitAsync(Wait);
        // The message carries the feed's version, and its path is the setup URL rather than a
        // local file.
        Assert.Equal(("2.0.0", run.SetupUrl), (message.Version, message.Path));
    }

    [Fact]
    public async Task DownloadedSetupWithoutTheMakersSignatureIsRefused()
    {
        using var run = new UpdaterRun(FileCertificateVerificator.Create(), "MZ unsigned"u8.ToArray());
        await run.Register();
        run.Product.OnUpdatesFound = _ => Task.FromResult(RpcResult.Success());
        var stored = new TaskCompletionSource<string>();
        // The stored file's text is read while the download callback runs, before the refusal
        // below removes the file.
        run.Product.OnUpdatesDownloaded = message => Into(stored)(File.ReadAllText(message.Path));
        var failed = new TaskCompletionSource<UpdateInstallResultMessage>();
        run.Product.OnUpdatesFailedToInstall = Into(failed);

        await run.CheckForUpdates();

        // The refusal arrives through the failed-install callback, not the installed one.
        var result = await failed.Task.WaitAsync(Wait);
        Assert.Equal("MZ unsigned", await stored.Task);
        Assert.Equal((false, -3), (result.InstallSuccess, result.ExitCode));
        Assert.False(File.Exists(result.Path));
    }

    [Fact]
    public async Task InstallLaunchesTheStoredSetupWithTheInstallersArguments()
    {
        // The setup script writes the arguments it was started with into this file, so the test
        // can read them back.
        var argsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        // The install is expected to succeed with an unsigned script, so this verificator must
        // accept it.
        using var run = new UpdaterRun(new DummyCertificateVerificator(),
            Encoding.UTF8.GetBytes($"#!/bin/sh\necho \"$@\" > {argsFile}\n"));
        await run.Register();
        TakeTheUpdate(run);
        var installed = new TaskCompletionSource<UpdateInstallResultMessage>();
        run.Product.OnUpdatesInstalled = Into(installed);
        // An older setup in the product's folder: the cleanup after the download removes it.
        var older = Path.Combine(run.Folder, "setup-older.exe");
        File.WriteAllText(older, "older");
        // Its write time is set a day back, so it is older than the setup about to be downloaded.
        File.SetLastWriteTimeUtc(older, DateTime.UtcNow.AddDays(-1));

        await run.CheckForUpdates();

        var result = await installed.Task.WaitAsync(Wait);
        Assert.Equal((true, 0), (result.InstallSuccess, result.ExitCode));
        // Trim drops the newline that echo adds after the arguments.
        Assert.Equal("/VERYSILENT /SUPPRESSMSGBOXES /NOCLOSEAPPLICATIONS /NOCANCEL /NORESTART /RESTARTEXITCODE=3010 /BGUPDATE=true",
            File.ReadAllText(argsFile).Trim());
        Assert.False(File.Exists(older));
        File.Delete(argsFile);
    }

    [Fact]
    public async Task InstallFinishesWhenTheSetupWritesMoreOutputThanAPipeHolds()
    {
        using var run = new UpdaterRun(new DummyCertificateVerificator(),
            "#!/bin/sh\nhead -c 300000 /dev/zero | tr '\\0' x\nhead -c 300000 /dev/zero | tr '\\0' y >&2\n"u8.ToArray());
        await run.Register();
        TakeTheUpdate(run);
        var installed = new TaskCompletionSource<UpdateInstallResultMessage>();
        run.Product.OnUpdatesInstalled = Into(installed);

        await run.CheckForUpdates();

        var result = await installed.Task.WaitAsync(Wait);
        // If the installer read the output through pipes without draining both, the script would
        // block on a full pipe and this result would never arrive.
        Assert.Equal((true, 0), (result.InstallSuccess, result.ExitCode));
    }
}
