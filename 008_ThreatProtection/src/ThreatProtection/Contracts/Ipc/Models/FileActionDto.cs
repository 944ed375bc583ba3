/*
 * Has the same member order as gRPCContracts.FileAction, so the implicit values 0–2 match.
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum FileActionDto
    {
        Kept,
        Deleted,
        FailedToDelete
    }
}
