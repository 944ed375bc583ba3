/*
 * Keeps the service's file protection state and does its scanning. Start and the setters store the
 * deep scan flag and the token, and a system scan walks its folder on a thread-pool task, passing
 * each file to Scan. Scan is the only method that writes history and raises events, which the app
 * reads back through the repository and the events store. A quarantined file is named by its
 * history id, so restore and delete can find it from that id alone.
 */
using NLog;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;
using ThreatProtectionService.Core.Models.FileActivity;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.PrineVan.FileProtection;

namespace ThreatProtectionService.Domain.Services.FileProtection
{
    /// <summary>
    /// File protection over the native scanner: a system scan scans every file under its path (folders it can't read
    /// are passed over), records each in the history and raises a ScanCompleted event for it; a file the scanner finds
    /// a threat in is moved into the service's quarantine folder, recorded as Quarantined and raised as MalwareDetected.
    /// A restore moves it back into the folder given, a delete removes it.
    /// </summary>
    public class FileProtection : IFileProtection, IThreatProtectionService
    {
        private readonly FileScanner _scanner;
        private readonly IFileActivityRepository _history;
        private readonly IFileProtectionEventsStore _events;
        private readonly ILogger _logger;
        /// <summary>
        /// Replaced on each new scan; Stop and StopSystemScan cancel whichever source is current.
        /// </summary>
        private CancellationTokenSource _systemScan = new();
        /// <summary>
        /// Volatile, so IsStarted sees the latest Start or Stop made from any thread.
        /// </summary>
        private volatile bool _started;
        private bool _deepScanEnabled;
        private string _accessToken;

        public FileProtection(FileScanner scanner, IFileActivityRepository history, IFileProtectionEventsStore events, ILogger logger)
        {
            _scanner = scanner;
            _history = history;
            _events = events;
            _logger = logger;
        }

        public bool IsStarted => _started;

        public Task Start(FileProtectionSettings settings, string accessToken)
        {
            _deepScanEnabled = settings.DeepScanEnabled;
            // The token the app sends with the command, else the one it sent last.
            _accessToken = accessToken ?? _accessToken;
            _started = true;
            _logger.Info($"File protection started, deep scan {_deepScanEnabled}");
            return Task.CompletedTask;
        }

        public Task Stop()
        {
            // The running scan is cancelled before the flag drops, and its loop ends at the next
            // file.
            StopSystemScan();
            _started = false;
            return Task.CompletedTask;
        }

        public void SetToken(string token) => _accessToken = token;

        public void SetDeepScanStatus(bool enabled) => _deepScanEnabled = enabled;

        public void UnquarantineFile(Guid id, string restoreFolderPath, bool overwrite)
        {
            var entry = QuarantinedEntry(id);
            // The file keeps its original name. If the move throws, for instance on an existing
            // file with overwrite false, the entry stays Quarantined, because it is only changed
            // after the move.
            File.Move(QuarantinedFile(id), Path.Combine(restoreFolderPath, Path.GetFileName(entry.FilePath)), overwrite);
            entry.Action = FileAction.Kept;
            _history.Update(entry);
        }

        public void DeleteQuarantinedFile(Guid id)
        {
            // The file is deleted before the history row, so a failed delete keeps the entry.
            File.Delete(QuarantinedFile(QuarantinedEntry(id).Id));
            _history.DeleteById(id);
        }

        public void StartSystemScan(string scanPath)
        {
            var scan = new CancellationTokenSource();
            // The new source is swapped in and the old one cancelled in one step. Each loop checks
            // only its own captured source, so a new scan stops the old one without stopping
            // itself.
            Interlocked.Exchange(ref _systemScan, scan).Cancel();
            var scanId = Guid.NewGuid();
            Task.Run(() =>
            {
                foreach (var file in Directory.EnumerateFiles(scanPath, "*", new EnumerationOptions { RecurseSubdirectories = true }))
                {
                    // Cancellation is checked between files only, so the file in progress is
                    // finished and recorded.
                    if (scan.IsCancellationRequested)
                    {
                        return;
                    }

                    // An exception other than NgException, or a missing scan path, ends the whole
                    // scan, and the continuation logs it.
                    Scan(file, scanId);
                }
            }).ContinueWith(t => _logger.Error(t.Exception, "System scan failed"), TaskContinuationOptions.OnlyOnFaulted);
        }

        public void StopSystemScan() => _systemScan.Cancel();

        private void Scan(string file, Guid scanId)
        {
            // AppScanId ties the files of one scan together, and Id later names the quarantined
            // copy.
            var details = new FileActivityDetails { Id = Guid.NewGuid(), FilePath = file, ScanDate = DateTime.UtcNow, AppScanId = scanId };
            try
            {
                details.Threat = _scanner.Scan(file);
                details.Outcome = ScanOutcome.Scanned;
                if (details.Threat == ThreatType.Malware)
                {
                    Directory.CreateDirectory(PrineVanPaths.QuarantinePath);
                    // If this move throws, nothing is recorded for this file.
                    File.Move(file, QuarantinedFile(details.Id));
                    details.Action = FileAction.Quarantined;
                }
            }
            catch (global::PrineVan.NgException e)
            {
                _logger.Warn(e.Message);
                // A file the scanner cannot read is still recorded and raised, as ScanCompleted
                // with outcome UnableToScan.
                details.Outcome = ScanOutcome.UnableToScan;
            }

            _history.Add(details);
            _events.Add(new FileProtectionEvent
            {
                FileActivityType = details.Action == FileAction.Quarantined ? FileActivityTypeDto.MalwareDetected : FileActivityTypeDto.ScanCompleted,
                Name = file,
            });
        }

        /// <summary>
        /// Format N gives 32 hex digits without hyphens, so the quarantined names have no
        /// extension.
        /// </summary>
        private static string QuarantinedFile(Guid id) => Path.Combine(PrineVanPaths.QuarantinePath, id.ToString("N"));

        private FileActivityDetails QuarantinedEntry(Guid id)
        {
            var entry = _history.GetById(id);
            // A missing entry comes back as null here, which also fails the check.
            if (entry?.Action != FileAction.Quarantined)
            {
                throw new InvalidOperationException($"File {id} is not in quarantine");
            }

            return entry;
        }
    }
}
