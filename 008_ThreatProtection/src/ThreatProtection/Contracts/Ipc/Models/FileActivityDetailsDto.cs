/*
 * Value-type record of one scanned file with its threat, outcome, action, date and scan results.
 * Copies of it share the same ScanResults array.
 */
using System;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct FileActivityDetailsDto
{
    public string Id { get; set; }
    public string FilePath { get; set; }
    public string FileOrigin { get; set; }
    public ThreatTypeDto Threat { get; set; }
    public ScanOutcomeDto Outcome { get; set; }
    public FileActionDto Action { get; set; }
    public DateTime ScanDate { get; set; }
    public ScanResultDto[] ScanResults { get; set; }
}
