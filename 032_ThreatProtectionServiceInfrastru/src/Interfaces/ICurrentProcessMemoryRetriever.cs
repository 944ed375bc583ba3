/*
 * Declares the source of the current process's private memory size, in bytes.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface ICurrentProcessMemoryRetriever
    {
        long GetProcessPrivateMemorySize();
    }
}
