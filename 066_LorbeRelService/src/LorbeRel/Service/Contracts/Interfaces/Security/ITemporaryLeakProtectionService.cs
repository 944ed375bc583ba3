namespace LorbeRel.Service.Contracts.Interfaces.Security;

/// <summary>
/// Blocks traffic outside the tunnel for a while, letting the given apps through.
/// </summary>
public interface ITemporaryLeakProtectionService
{
    void EnableTemporaryLeakProtection(string[] additionalWhitelistedApps);
}
