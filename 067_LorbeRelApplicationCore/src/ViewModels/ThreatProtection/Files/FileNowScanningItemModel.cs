/*
 * Holds one now-scanning file row: Id, name, extension, status text, its FileInScanInfo model and
 * an IsOpen flag.
 */
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;

using System;

using LorbeRel.Core.Models.ThreatProtection;

public class FileNowScanningItemModel
{
    public Guid Id { get; set; }

    public string FileName { get; set; }

    public string FileExtension { get; set; }

    public string Status { get; set; }

    public FileInScanInfo Model { get; set; }

    public bool IsOpen { get; set; }
}
