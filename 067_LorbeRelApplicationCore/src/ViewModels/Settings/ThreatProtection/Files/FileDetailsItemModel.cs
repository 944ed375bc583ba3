/*
 * Plain data holders for the file details popup: one file's name, origin, path, status, scan date,
 * warning state and scan results, plus a simpler per-result record with name, path, status and
 * details.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files
{
    public class FileDetailsItemModel
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public string FileOrigin { get; set; }
        public string FilePath { get; set; }
        public string Status { get; set; }
        public string WarningMessage { get; set; }
        public bool ShowWarningMessage { get; set; }
        public bool ShowOnlyMalwareDetails { get; set; }
        /// <summary>
        /// Defaults to an empty list, so the popup finds no results rather than null unless a
        /// caller sets null.
        /// </summary>
        public IEnumerable<ScanResult> ScanResults { get; set; } = new List<ScanResult>();
        public FileStatusType StatusType { get; set; }
        public string ScanDate { get; set; }

        public FileHistoryItemModel Item { get; set; }
    }

    public class FileDetailsItemScanResultModel
    {
        public string FileName { get; set; }
        public string Path { get; set; }
        public ScanStatus Status { get; set; }
        public string Details { get; set; }
    }
}
