/*
 * Runs a downloaded installer silently and turns its exit code into a result for the caller.
 * Install copies the package to a fixed folder under common application data and holds a
 * read-sharing lock on the copy. It has the injected verificator check the copy's signature, then
 * starts the copy with silent-mode switches and waits for it. The raw exit code is sent to
 * analytics, mapped by HandleInnoExitCode, and decides whether the downloaded file is removed; the
 * temp copy is removed on every path that returns normally. Process start, exit-code mapping and
 * file handling are virtual, so a subclass can replace them.
 */
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UpdaterWindowsService.Interfaces;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    /// <summary>
    /// Wrapper for installing native Inno Setup updates.
    /// </summary>
    internal class InnoInstaller : IInstaller
    {
        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        private readonly IAppCenterAnalyticsClient _analyticsClient;
        private readonly ICertificateVerificator _certVerificator;

        public InnoInstaller(
            ICertificateVerificator certVerificator,
            IAppCenterAnalyticsClient analyticsClient)
        {
            _certVerificator = certVerificator;
            _analyticsClient = analyticsClient;
        }

        /// <summary>
        /// Install an update.
        /// </summary>
        /// <param name="updatesExe">Path to the updater installer executable.</param>
        /// <param name="productName">The name of the product being updated (for logging and analytics).</param>
        /// <param name="isBgUpdate">True if this is a background update, a visual confirmation is pending for the update.</param>
        /// <param name="closeBgu">False if another version of the service is already running.</param>
        /// <returns>Installer process exit code.</returns>
        public int Install(string updatesExe, string productName, bool isBgUpdate = true, bool closeBgu = false)
        {
            // Holds the lock on the temp copy. It is set back to null after each explicit close,
            // so the finally block closes it only when an exception left it open.
            FileStream? fs = null;
            try
            {
                // The caller's path is kept because updatesExe is reassigned to the copy below,
                // and the original is still needed to delete the downloaded file.
                var setupFile = updatesExe;

                // The installer runs from the copy, not from the caller's path. An exception while
                // copying leaves Install before any lock exists and reaches the caller.
                updatesExe = CreateTempFile(updatesExe);

                _logger.Debug("Acquiring file lock on {updatesExe}.", updatesExe);
                // FileShare.Read lets other readers, such as the signature check, open the copy,
                // while writes and deletes by others are refused until the lock is released.
                fs = File.Open(updatesExe, FileMode.Open, FileAccess.Read, FileShare.Read);

                _logger.Info("Installing updates for {productName}...", productName);

                // Verification runs on the locked copy, which cannot be rewritten before the same
                // path is executed.
                if (!_certVerificator.VerifyFileSignature(updatesExe))
                {
                    _logger.Error("Installer package verification error, aborting.");
                    _analyticsClient.SendEvent("Installer package verification error", productName);

                    // Release lock. It's better not to trigger further analytics if a throw occurs
                    // when releasing the lock.
                    fs.Close();
                    fs = null;

                    // On a failed check both the temp copy and the downloaded package are deleted,
                    // so a rejected package is not left on disk.
                    DeleteTempFile(updatesExe);

                    DeleteRealFile(setupFile);
                    return (int)InstallerExitCode.VerificationError;
                }

                // Empty entries only add extra spaces to the joined command line. Example:
                // isBgUpdate true with closeBgu false yields both /BGUPDATE=true and
                // /CLOSEBGU=false, while closeBgu true drops the CLOSEBGU switch entirely. The
                // restart exit code is set to InstallerExitCode.RestartRequired, the value that
                // ShouldDeleteSetupFile later accepts as a good result.
                var args = new List<string>
                {
                    "/VERYSILENT",
                    "/SUPPRESSMSGBOXES",
                    "/NOCLOSEAPPLICATIONS",
                    "/NOCANCEL",
                    "/NORESTART",
                    $"/RESTARTEXITCODE={(int)InstallerExitCode.RestartRequired}",
                    isBgUpdate ? "/BGUPDATE=true" : "",
                    closeBgu ? "" : "/CLOSEBGU=false",
                };

                var exitCode = StartProcessAndWait(updatesExe, productName, args.ToArray());

                _logger.Info("{productName} installer returned code {exitCode}.", productName, exitCode);
                // Analytics receive the raw code before mapping, while the caller receives the
                // mapped one.
                _analyticsClient.SendEvent($"Installer returned code {exitCode}.", productName);

                exitCode = HandleInnoExitCode(exitCode);

                _logger.Debug("Releasing file lock on {updatesExe}.", updatesExe);
                // Release lock. It's better not to trigger further analytics if a throw occurs
                // when releasing the lock.
                fs.Close();
                // Nulling after Close keeps the finally block from closing and logging a second
                // time.
                fs = null;

                // The copy can be deleted only after the lock above is released, because the open
                // handle does not share delete access.
                DeleteTempFile(updatesExe);

                // Any other code leaves the downloaded file in place.
                if (ShouldDeleteSetupFile(exitCode))
                {
                    DeleteRealFile(setupFile);
                }

                return exitCode;
            }
            finally
            {
                // fs is still set here only when an exception escaped between opening the lock and
                // one of the explicit closes.
                if (fs != null)
                {
                    _logger.Debug("Releasing file lock on {updatesExe}.", updatesExe);
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Example: mapped code 0 returns true and InstallerReportedError returns false, so only
        /// success or a restart request removes the download.
        /// </summary>
        private static bool ShouldDeleteSetupFile(int exitCode)
        {
            return exitCode is 0 // success
                or (int)InstallerExitCode.RestartRequired; // restart required.
        }

        /// <summary>
        /// Output is read only to be logged at Debug level, and the exit code is the only result.
        /// Any exception, such as one for a missing or unstartable file, is logged and turned into
        /// InstallLaunchFailed instead of propagating.
        /// </summary>
        protected virtual int StartProcessAndWait(string process, string productName, params string[] args)
        {
            try
            {
                using var processInfo = Process.Start(new ProcessStartInfo
                {
                    FileName = process,
                    WorkingDirectory = Path.GetDirectoryName(process) ?? string.Empty,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true,
                    Arguments = string.Join(" ", args)
                });
                // A null result from Process.Start gets the same InstallLaunchFailed code as a
                // thrown exception.
                if (processInfo == null)
                {
                    _logger.Info("Error while launching the {productName} installer process.", productName);
                    return (int)InstallerExitCode.InstallLaunchFailed;
                }

                // Both streams are drained while the installer runs, so a full redirected pipe
                // cannot stall it before it exits.
                var errorTask = processInfo.StandardError.ReadToEndAsync();
                var output = processInfo.StandardOutput.ReadToEnd();
                // Called after stdout reaches its end. ExitCode can be read only after this wait.
                processInfo.WaitForExit();

                _logger.Debug("{productName} installer exit code: {exitCode}", productName, processInfo.ExitCode);

                _logger.Debug("Process output:");
                _logger.Debug(output);

                _logger.Debug("Process error:");
                // Result blocks until the stderr read finishes, which happens once the process has
                // closed that stream.
                _logger.Debug(errorTask.Result);

                return processInfo.ExitCode;
            }
            catch (Exception e)
            {
                _logger.Error("Error running the {productName} installer: ", e, productName);
                return (int)InstallerExitCode.InstallLaunchFailed;
            }
        }

        /// <summary>
        /// Maps raw installer codes onto the service's codes: 1, 3, 7 and 8 become
        /// InstallerReportedError, 2 becomes SetupFileCorruptedOrUnsupported, and every other
        /// value, listed or not, is returned unchanged. Example: 3 yields InstallerReportedError,
        /// while 5 or 3010 come back as 5 or 3010.
        /// </summary>
        protected virtual int HandleInnoExitCode(int exitCode)
        {
            var uExitCode = exitCode;
            switch (exitCode)
            {
                case 1:
                case 3:
                case 7:
                case 8:
                    uExitCode = (int)InstallerExitCode.InstallerReportedError;
                    break;
                case 2:
                    uExitCode = (int)InstallerExitCode.SetupFileCorruptedOrUnsupported;
                    break;
                // These cases change nothing; they only make the pass-through explicit, and
                // unlisted codes leave uExitCode unchanged in the same way.
                case 0: // Success
                case 4:
                case 5:
                case 6:
                case 200:
                case 3010: // RestartRequired
                    break;
            }

            return uExitCode;
        }

        /// <summary>
        /// Only the file name is kept, so a source from any folder lands in the same updates
        /// folder. File.Copy with overwrite replaces an earlier copy of that name, and it throws if
        /// the folder does not exist.
        /// </summary>
        protected virtual string CreateTempFile(string sourceFile)
        {
            // Original file name may contain a path to other directory,
            // get only the name.
            var updatesExe = Path.GetFileName(sourceFile) ?? sourceFile;

            var tempUpdatesExePath = Path.Combine(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "PelmeVik",
                    "updates"), updatesExe);

            _logger.Debug("Creating a temp copy of the update package: {tempExe}", tempUpdatesExePath);
            File.Copy(sourceFile, tempUpdatesExePath, true);

            return tempUpdatesExePath;
        }

        protected virtual void DeleteTempFile(string updatesExe)
        {
            // File.Delete does not throw when the file is already gone, but it fails while another
            // handle holds the file without delete sharing.
            _logger.Debug("Removing temp file(s): {updatesExe}.", updatesExe);
            File.Delete(updatesExe);
        }

        protected virtual void DeleteRealFile(string updatesExe)
        {
            // Removes the caller's original download rather than the temp copy. It is called after
            // a failed verification and after a successful or restart-requiring install.
            _logger.Debug("Removing downloaded file(s): {updatesExe}.", updatesExe);
            File.Delete(updatesExe);
        }
    }
}
