/*
 * Storage shapes for file scan records: one document per scanned file, holding its verdict, action
 * and an embedded array of per-scan results with their detail codes.
 */
using System;
using LiteDB;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtectionService.Core.Interfaces.FileActivity;

namespace ThreatProtectionService.Infrastructure.LocalDatabase.FileActivityStorage
{
    /// <summary>
    /// Makes LiteDb&lt;T&gt; list reads return records in descending ScanDate order.
    /// </summary>
    [DescendingOrderField(nameof(ScanDate))]
    public class FileActivityDetailsDto : LiteDbItem
    {
        public string FilePath { get; set; }
        public string FileOrigin { get; set; }
        public ThreatType Threat { get; set; }
        public ScanOutcome Outcome { get; set; }
        public FileAction Action { get; set; }
        /// <summary>
        /// Persisted as Int64 ticks by the DateTime mapping registered in FileActivityRepository.
        /// </summary>
        public DateTime ScanDate { get; set; }
        public Guid AppScanId { get; set; }
        /// <summary>
        /// Defaults to an empty array so threat checks and trimming can enumerate it on a new
        /// object.
        /// </summary>
        public ScanResultDto[] ScanResults { get; set; } = Array.Empty<ScanResultDto>();
    }

    public class ScanResultDto
    {
        public string FileName { get; set; }
        public string Path { get; set; }
        public ScanStatus Status { get; set; }
        public ScanDetailsDto Details { get; set; }

        public long FileSize { get; set; }
        public int ScanDuration { get; set; }
        public string? Hash { get; set; }
        public string? HashType { get; set; }
    }

    public class ScanDetailsDto
    {
        public int ErrorId { get; set; }
        public int UserMessageId { get; set; }
        public string? UserMessage { get; set; }
    }
}
