/*
 * Implicit values 0–5 match gRPCContracts.FileActivityType member for member.
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum FileActivityTypeDto
    {
        ScanStarted,
        ScanCompleted,
        MalwareDetected,
        FileDeleted,
        FileDeleteFailed,
        FileHistoryUpdated
    }
}
