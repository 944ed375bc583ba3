/*
 * Per-file scan result. Copies of this struct share one Details object, because ScanDetailsDto is
 * a class.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ScanResultDto
{
    public string FileName { get; set; }
    public string Path { get; set; }
    public ScanStatusDto Status { get; set; }
    public ScanDetailsDto Details { get; set; }
}
