/*
 * One row of the now-scanning list: id, file name, extension and status text, the FileInScanInfo
 * it came from, and an IsOpen flag.
 */
using System;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.Files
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
