using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Melranex.Common.Logging.Interfaces;
using UpdaterWindowsService.Interfaces.Internals;
using UpdaterWindowsService.Logging;

namespace UpdaterWindowsService.Internals
{
    /// <summary>
    /// Installs an Inno Setup package from a temporary copy and maps the installer's exit code to
    /// the service's result codes.
    /// </summary>
    internal class InnoUpdateInstaller : IUpdateInstaller
    {
        private readonly ICertificateVerificator _certVerificator;
        private readonly ILogService _log = Logger.GetLogger();

        public InnoUpdateInstaller(ICertificateVerificator certVerificator)
        {
            _certVerificator = certVerificator;
        }

        public int InstallUpdate(string updatesExe, string productName)
        {
            FileStream fileStream = null;

            try
            {
                var orgUpdateExe = updatesExe;
                updatesExe = CreateTempFile(orgUpdateExe);

                _log.Debug($"Acquiring file lock on {updatesExe}.");
                // The read lock with FileShare.Read lets the installer open the copy while
                // blocking writers, so the file verified below is the file that runs.
                fileStream = File.Open(updatesExe, FileMode.Open, FileAccess.Read, FileShare.Read);

                _log.Info($"Installing updates for {productName}...");

                // Verification runs on the locked copy, not the downloaded file, so the checked
                // bytes cannot change before launch.
                if (!_certVerificator.VerifyFileSignature(updatesExe))
                {
                    _log.Error("Installer package verification error, aborting.", null);

                    fileStream.Close();
                    fileStream = null;
                    DeleteTempFile(updatesExe);
                    // A package that fails verification is removed from the download location too,
                    // so it is never retried.
                    DeleteRealFile(orgUpdateExe);
                    return -3;
                }

                var arguments = new List<string>
                {
                    "/VERYSILENT",
                    "/SUPPRESSMSGBOXES",
                    "/NOCLOSEAPPLICATIONS",
                    "/NOCANCEL",
                    "/NORESTART",
                    $"/RESTARTEXITCODE={3010}",
                    "/BGUPDATE=true"
                };

                var exitCode = StartProcessAndWait(updatesExe, productName, arguments.ToArray());
                _log.Info($"{productName} installer returned code {exitCode}.");

                exitCode = HandleInnoExitCode(exitCode);

                _log.Debug($"Releasing file lock on {updatesExe}.");

                fileStream.Close();
                fileStream = null;

                DeleteTempFile(updatesExe);

                // 200 keeps the downloaded file; every other result, including 0 and failures,
                // removes it.
                if (exitCode != 200)
                {
                    DeleteRealFile(orgUpdateExe);
                }

                return exitCode;
            }
            finally
            {
                // Only reached with a live stream when an exception skipped the explicit close;
                // the temp copy is left in place then.
                if (fileStream != null)
                {
                    _log.Debug($"Releasing file lock on {updatesExe}.");
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns the process exit code, or -2 when the process cannot be started or any exception
        /// occurs.
        /// </summary>
        protected virtual int StartProcessAndWait(string process, string productName, params string[] args)
        {
            try
            {
                var arguments = string.Join(" ", args);

                var proc = Process.Start(new ProcessStartInfo
                {
                    FileName = process,
                    WorkingDirectory = Path.GetDirectoryName(process) ?? string.Empty,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    Arguments = arguments,
                });

                using (proc)
                {
                    if (proc == null)
                    {
                        _log.Info($"Error while launching the {productName} installer process.");
                        return -2;
                    }

                    // Both redirected streams are drained before waiting, so the installer cannot
                    // stall on a full output pipe buffer.
                    var stdErrTask = proc.StandardError.ReadToEndAsync();
                    var stdOut = proc.StandardOutput.ReadToEnd();
                    var stdErr = stdErrTask.Result;
                    proc.WaitForExit();

                    _log.Debug($"{productName} installer exit code: {proc.ExitCode}");

                    _log.Debug("Process output:");
                    _log.Debug(stdOut);

                    _log.Debug("Process error:");
                    _log.Debug(stdErr);

                    return proc.ExitCode;
                }
            }
            catch (Exception ex)
            {
                _log.Info($"Error running the {productName} installer: {ex.Message}");
                return -2;
            }
        }

        protected virtual int HandleInnoExitCode(int exitCode)
        {
            // Codes not listed below pass through unchanged, so 0, 4, 5, 6, 200 and 3010 reach the
            // caller as the installer returned them.
            var handledCode = exitCode;

            switch (exitCode)
            {
                case 1: // Setup failed to initialize.
                case 3: // A fatal error occurred while preparing to move to the next installation phase (for example, from displaying the pre-installation wizard pages to the actual installation process). NOTE: This should never happen except under the most unusual circumstances, such as running out of memory or Windows resources.
                case 8: // One or more files could not be loaded due to a disk I/O error.
                case 7: // Setup was successfully prepared to run in Preparing to Install mode but was unable to continue because of an error during the pre-installation phase (e.g. not enough disk space), nothing was actually installed.
                    // Setup failures that installed nothing become -2, the same code used for a
                    // failed launch.
                    handledCode = -2;
                    break;

                case 2: // The user clicked Cancel in the wizard before the actual installation started, or chose "No" on the opening message box.
                    handledCode = -5;
                    break;

                case 5: // Setup was not completed because the installer was interrupted by the user.
                case 6: // Setup was not completed because the Setup process was forcibly terminated by the user.
                case 0: // OK.
                case 4: // A fatal error occurred when trying to exit the Setup process at the final installation phase.
                case 200: // OK
                case 3010: // A restart is required.
                default:
                    break;
            }

            return handledCode;
        }

        protected virtual string CreateTempFile(string sourceFile)
        {
            var sourceFileName = Path.GetFileName(sourceFile) ?? sourceFile;

            // The copy keeps the original file name in the temp folder; an existing file with that
            // name is overwritten.
            var tempFile = Path.Combine(Path.GetTempPath(), sourceFileName);
            _log.Debug($"Creating a temp copy of the update package: {tempFile}");

            File.Copy(sourceFile, tempFile, true);
            return tempFile;
        }

        protected virtual void DeleteTempFile(string updatesExe)
        {
            _log.Debug($"Removing temp file(s): {updatesExe}.");
            File.Delete(updatesExe);
        }

        protected virtual void DeleteRealFile(string updatesExe)
        {
            _log.Debug($"Removing downloaded file(s): {updatesExe}.");
            File.Delete(updatesExe);
        }
    }
}
