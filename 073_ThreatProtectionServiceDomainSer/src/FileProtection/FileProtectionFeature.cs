/*
 * Each call forwards to the file activity repository with its arguments unchanged, so paging, day
 * ranges and counting rules are all the repository's.
 */
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Interfaces.FileActivity;
using ThreatProtectionService.Core.Interfaces.FileMonitor;

namespace ThreatProtectionService.Domain.Services.FileProtection
{
    /// <summary>
    /// The file protection history as the app reads and edits it, over the file activity repository.
    /// </summary>
    public class FileProtectionFeature : IFileProtectionFeature
    {
        private readonly IFileActivityRepository _history;

        public FileProtectionFeature(IFileActivityRepository history)
        {
            _history = history;
        }

        /// <summary>
        /// A null count comes straight from the repository.
        /// </summary>
        public int? GetScannedMalwareCount(int daysRange) => _history.GetScannedMalwareCount(daysRange);

        public int GetQuarantinedMalwareCount() => _history.GetQuarantinedMalwareCount();

        public FileActivityDetails[] GetMalwareHistory(int take, int skip) => _history.GetMalware(take, skip);

        public FileActivityDetails[] GetQuarantinedMalwareHistory(int take, int skip) => _history.GetQuarantinedMalware(take, skip);

        /// <summary>
        /// Quarantined entries are kept because restore and delete of quarantined files look their
        /// entries up by id.
        /// </summary>
        public void ClearHistoryKeepingQuarantined() => _history.DeleteNotQuarantined();

        /// <summary>
        /// Removes only the record; if the entry was quarantined, its file stays in the quarantine
        /// folder.
        /// </summary>
        public void DeleteHistoryEntry(Guid id) => _history.DeleteById(id);

        public FileProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to) => _history.GetDailySummary(from, to);
    }
}
