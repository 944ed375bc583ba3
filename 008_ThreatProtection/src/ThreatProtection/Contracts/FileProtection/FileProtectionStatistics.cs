namespace ThreatProtection.Contracts.FileProtection;

/// <summary>
/// Malware counts of the file protection history; DetectedMalwareCount is null when the history can't be read.
/// </summary>
public class FileProtectionStatistics
{
    public int? DetectedMalwareCount { get; set; }
    public int QuarantinedMalwareCount { get; set; }
}
