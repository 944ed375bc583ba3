/*
 * Holds the scan history records: each FileActivityDetails describes one scanned file and carries
 * one ScanResult per scanner result, and each ScanResult can hold ScanDetails with an error and a
 * user message.
 */
namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// One scanned file and what was found and done; stored by the service and sent to the app.
/// </summary>
public class FileActivityDetails
{
    public Guid Id { get; set; }
    public string FilePath { get; set; }
    public string FileOrigin { get; set; }
    public ThreatType Threat { get; set; }
    public ScanOutcome Outcome { get; set; }
    public FileAction Action { get; set; }
    public DateTime ScanDate { get; set; }
    public Guid AppScanId { get; set; }
    /// <summary>
    /// Starts as an empty array, so a record built without results can be enumerated without a null
    /// check.
    /// </summary>
    public ScanResult[] ScanResults { get; set; } = Array.Empty<ScanResult>();
}

public class ScanResult
{
    public string FileName { get; set; }
    public string Path { get; set; }
    public ScanStatus Status { get; set; }
    public ScanDetails Details { get; set; }
    public long FileSize { get; set; }
    public int ScanDuration { get; set; }
    public string? Hash { get; set; }
    public string? HashType { get; set; }
}

public class ScanDetails
{
    public int ErrorId { get; set; }
    public int UserMessageId { get; set; }
    public string? UserMessage { get; set; }
}
