/*
 * Plain data carrier for a file details popup. It holds display strings, visibility flags, the
 * scan results and the related history row. It has no base class and raises no change
 * notifications, so later edits to its properties do not refresh bound views.
 */
using LorbeRel.Core.Models.ThreatProtection;
using System;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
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

        public bool ShowMultipleScanResults { get; set; }

        public FileStatusType StatusType { get; set; }
        public string ScanDate { get; set; }
        public ScanResult[] ScanResults { get; set; }

        public FileHistoryItemModel Item { get; set; }
    }
}
