/*
 * Exposes build flags, an optional custom build id and a string-to-string map of values.
 */
namespace LorbeRel.Core.Interfaces.Affiliates;

public interface IAffiliatesRepository
{
    public string? CustomBuildId { get; }
    bool IsAffiliateBuild();
    bool IsMeshnetBuild { get; }
    bool IsWifiSecEnabled { get; }
    Dictionary<string, string> GetValues();
}
