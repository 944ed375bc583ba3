/*
 * Reports synchronously whether a dedicated server can be used.
 */
namespace LorbeRel.Core.Interfaces.DedicatedServer;

public interface IDedicatedServerAvailabilityChecker
{
    bool IsDedicatedServerAvailable();
}
