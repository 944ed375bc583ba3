/*
 * One day's count of detected malware.
 */
namespace ThreatProtection.Contracts.FileProtection;

public class FileProtectionDailySummary
{
    public DateTime Date { get; set; }
    public int MalwareDetected { get; set; }
}
