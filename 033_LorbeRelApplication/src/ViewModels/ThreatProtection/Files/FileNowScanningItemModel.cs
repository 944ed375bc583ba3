/*
 * Row for a file currently being scanned, pairing display strings with its FileInScanInfo record
 * and an IsOpen flag; no property notifies on change.
 */
using LorbeRel.Core.Models.ThreatProtection;
using System;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    public class FileNowScanningItemModel
    {
        public Guid Id { get; set; }

        public string FileName { get; set; }

        public string FileExtension { get; set; }

        public string Status { get; set; }

        public FileInScanInfo Model { get; set; }

        public bool IsOpen { get; set; }
    }
}
