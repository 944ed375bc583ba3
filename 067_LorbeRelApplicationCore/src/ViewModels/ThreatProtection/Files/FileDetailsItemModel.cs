/*
 * Carries what a file details popup shows for one scanned file: its names, path, origin, status
 * text, display flags, scan date and scan results.
 */
namespace LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;

using System;
using System.Collections.Generic;

using LorbeRel.Core.Models.ThreatProtection;

public class FileDetailsItemModel
{
    public Guid Id { get; set; }

    public string? FileName { get; set; }

    public string? FileOrigin { get; set; }

    public string? FilePath { get; set; }

    public string? Status { get; set; }

    public string? WarningMessage { get; set; }

    public bool ShowWarningMessage { get; set; }

    public bool ShowOnlyMalwareDetails { get; set; }

    public bool ShowMultipleScanResults { get; set; }

    public FileStatusType StatusType { get; set; }

    public string? ScanDate { get; set; }

    public FileHistoryItemModel? Item { get; set; }

    /// <summary>
    /// Starts as an empty list instead of null. The popup copies the results only when there is at
    /// least one.
    /// </summary>
    public IEnumerable<ScanResult> ScanResults { get; set; } = new List<ScanResult>();
}
