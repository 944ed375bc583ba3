using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Core.Interfaces.FileMonitor
{
    /// <summary>
    /// The file protection history the app reads and edits: malware found, quarantine, daily counts.
    /// </summary>
    public interface IFileProtectionFeature
    {
        int? GetScannedMalwareCount(int daysRange);

        int GetQuarantinedMalwareCount();

        FileActivityDetails[] GetMalwareHistory(int take, int skip);

        FileActivityDetails[] GetQuarantinedMalwareHistory(int take, int skip);

        void ClearHistoryKeepingQuarantined();

        void DeleteHistoryEntry(Guid id);

        FileProtectionDailySummary[] GetDailySummaries(DateTime from, DateTime to);
    }
}
