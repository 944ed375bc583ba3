/*
 * Value-type record of a file in scan: its id, path and origin.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct FileInScanDto
{
    public string Id { get; set; }
    public string FilePath { get; set; }
    public string FileOrigin { get; set; }
}
