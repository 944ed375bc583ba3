/*
 * Clean has the implicit value 0, so it is the default value.
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum ScanStatusDto
    {
        Clean,
        QuickScanned,
        MalwareInfected,
        ScanCancelled,
        Error,
        NotSupported
    }
}
