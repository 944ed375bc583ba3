/*
 * Declares the storage contract for file activity records: adding, updating or deleting them,
 * paging through all, malware or quarantined entries, counting malware, and building daily
 * summaries over a date span.
 */
using System;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Core.Interfaces.FileActivity
{
    public interface IFileActivityRepository
    {
        void Add(FileActivityDetails fileActivity);

        void Update(FileActivityDetails fileActivity);
        
        void AddOrUpdate(FileActivityDetails fileActivity);

        void DeleteById(Guid id);

        void DeleteNotQuarantined();

        FileActivityDetails GetById(Guid id);

        /// <summary>
        /// The limit and skip arguments page the results; skip defaults to zero, so a caller asking
        /// for the first page passes only a limit.
        /// </summary>
        FileActivityDetails[] Get(int limit, int skip = 0);

        FileActivityDetails[] GetMalware(int limit, int skip = 0);

        FileActivityDetails[] GetQuarantinedMalware(int limit, int skip = 0);

        /// <summary>
        /// The count is nullable, and daysRange defaults to zero when omitted.
        /// </summary>
        int? GetScannedMalwareCount(int daysRange = 0);

        int GetQuarantinedMalwareCount();

        void CheckForDatabaseMigration();
        
        FileProtectionDailySummary[] GetDailySummary(DateTime from, DateTime to);
    }
}
