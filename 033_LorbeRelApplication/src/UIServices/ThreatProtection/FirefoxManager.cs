/*
 * Closes all running Firefox processes and later relaunches the executables that were running, but
 * only when each one's signature and checksum still match what was recorded before the kill. A
 * RestartFirefox event only sets a flag. The restart happens on the next
 * WebProtectionRunningStateChanged event whose state is neither Disabled nor Disabling. Stop kills
 * each live process and, the first time it sees an executable path, records the path with its
 * certificate and checksum in three collections that Restart reads. Restart validates and starts
 * each recorded path, then clears the flag and all three collections so the next cycle starts
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Common.Validation.FileSigning;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Infrastructure.Windows.Certificates;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class FirefoxManager
        : IFirefoxManager,
          IEventHandler<RestartFirefox>,
          IUiEventHandler<WebProtectionRunningStateChanged>
    {
        private const string FirefoxProcessName = "firefox";
        private readonly IFileSigningValidator _fileSigningValidator;
        private readonly IFileSigningManager _fileSigningManager;
        private readonly ILogger _log;
        /// <summary>
        /// Set by RestartFirefox and cleared only by Cleanup; while it is false, running-state
        /// changes never trigger a restart.
        /// </summary>
        private bool _firefoxRestartRequired = false;

        /// <summary>
        /// Distinct executable paths of the processes killed since the last Cleanup. A path is
        /// stored once even when several processes share it, so each executable is relaunched once.
        /// </summary>
        private ICollection<string> _firefoxProcesses = new List<string>();
        /// <summary>
        /// Certificate details per path, taken before the kill; a null value means no certificate
        /// was returned, and IsFileSigned then refuses that path.
        /// </summary>
        private IDictionary<string, CertificateInfo> _certificates = new Dictionary<string, CertificateInfo>();
        /// <summary>
        /// Checksum per path taken before the kill, compared with a fresh checksum just before
        /// relaunch.
        /// </summary>
        private IDictionary<string, string> _checksums = new Dictionary<string, string>();

        public FirefoxManager(
            IFileSigningValidator fileSigningValidator,
            IFileSigningManager fileSigningManager,
            ILoggerFactory loggerFactory)
        {
            _fileSigningValidator = fileSigningValidator;
            _fileSigningManager = fileSigningManager;
            _log = loggerFactory.CreateLogger("ThreatProtection");
        }

        /// <summary>
        /// Only marks a restart as pending; nothing is killed until web protection reports a
        /// suitable running state.
        /// </summary>
        public Task Handle(RestartFirefox notification, CancellationToken cancellationToken)
        {
            _firefoxRestartRequired = true;
            return Task.CompletedTask;
        }

        public Task Handle(WebProtectionRunningStateChanged notification, CancellationToken cancellationToken)
        {
            // The flag is not cleared here, so a restart stays pending through Disabled or
            // Disabling states until a later state lets Restart and its Cleanup run.
            if (!_firefoxRestartRequired ||
                notification.State == ThreatProtectionFeatureState.Disabled ||
                notification.State == ThreatProtectionFeatureState.Disabling)
            {
                return Task.CompletedTask;
            }

            this.Restart();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Exceptions for a single process are caught inside KillProcessAndUpdateData, while an
        /// exception from listing processes or reading HasExited is logged here and ends the loop.
        /// </summary>
        public void Stop()
        {
            try
            {
                var processes = Process.GetProcessesByName(FirefoxProcessName);
                foreach (var processToKill in processes)
                {
                    if (!processToKill.HasExited)
                    {
                        KillProcessAndUpdateData(processToKill);
                    }
                }
            }
            catch (Exception exception)
            {
                _log.LogError(exception, "Exception occurred while accessing Firefox processes in Firefox Stop");
            }
        }

        private void KillProcessAndUpdateData(Process processToKill)
        {
            try
            {
                // The path is recorded before Kill. The Contains check keeps the Add calls in
                // UpdateCertificatesAndChecksum from meeting a duplicate key when several
                // processes run the same executable. If recording throws, Kill is skipped for this
                // process.
                if (processToKill.MainModule != null && !_firefoxProcesses.Contains(processToKill.MainModule.FileName))
                {
                    _firefoxProcesses.Add(processToKill.MainModule.FileName);
                    UpdateCertificatesAndChecksum(processToKill.MainModule.FileName);
                }

                processToKill.Kill();
            }
            catch (Exception exception)
            {
                // Caught here so the loop in Stop goes on with the remaining processes.
                _log.LogDebug(exception, "Exception occurred while killing the process in Firefox Stop, continue with other processes...");
            }
        }

        private void UpdateCertificatesAndChecksum(string filename)
        {
            var certificate = _fileSigningManager.GetCertificate(filename);
            // Only the thumbprint, name and issuer OID are kept; IsFileSigned later passes this
            // CertificateInfo to the validator.
            _certificates.Add(filename, certificate == null ? null : new CertificateInfo(certificate.CertificateThumbprint, certificate.CertificateName, certificate.IssuerOid));

            var checksum = _fileSigningManager.GetChecksum(filename);
            _checksums.Add(filename, checksum);
        }

        /// <summary>
        /// Stop runs again here, so any processes found now are killed and their paths recorded.
        /// Cleanup then runs even if every start failed or was refused.
        /// </summary>
        private void Restart()
        {
            Stop();
            foreach (var processFile in _firefoxProcesses)
            {
                ValidateAndStartFile(processFile);
            }

            Cleanup();
        }

        private void ValidateAndStartFile(string filename)
        {
            // A file that fails validation is skipped without logging.
            if (!IsFileSigned(filename))
            {
                return;
            }

            try
            {
                // The working directory is the executable's folder, so X\firefox.exe starts in X.
                var process = new Process()
                {
                    StartInfo =
                    {
                        FileName = filename,
                        WorkingDirectory = Path.GetDirectoryName(filename),
                    },
                };
                process.Start();
            }
            catch (Exception exception)
            {
                _log.LogError(exception, "Exception occurred while starting firefox process in FirefoxManager.Restart()");
            }
        }

        private bool IsFileSigned(string filename)
        {
            // A path whose certificate or checksum could not be recorded in
            // KillProcessAndUpdateData has no entry here and is not relaunched.
            if (!_certificates.TryGetValue(filename, out var certificate) || certificate == null)
            {
                return false;
            }

            if (!_fileSigningValidator.IsValid(filename, certificate))
            {
                return false;
            }

            if (!_checksums.TryGetValue(filename, out var checksum))
            {
                return false;
            }

            // The checksum is recomputed now and must equal the one taken before the kill, so a
            // file changed in between is not started.
            var currentChecksum = _fileSigningManager.GetChecksum(filename);

            return checksum == currentChecksum;
        }

        private void Cleanup()
        {
            // Empties all recorded data so a later restart cannot relaunch paths from an earlier
            // cycle.
            _firefoxRestartRequired = false;
            _firefoxProcesses.Clear();
            _certificates.Clear();
            _checksums.Clear();
        }
    }
}
