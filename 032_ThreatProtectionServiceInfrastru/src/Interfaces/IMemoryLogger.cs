/*
 * Declares a single action that records a process memory reading.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface IMemoryLogger
    {
        void LogMemory();
    }
}
