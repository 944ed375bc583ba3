/*
 * Reference-type scan detail with error and message ids and a text.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public class ScanDetailsDto
{
    public int ErrorId { get; set; }
    public int MessageId { get; set; }
    public string Message { get; set; }
}
