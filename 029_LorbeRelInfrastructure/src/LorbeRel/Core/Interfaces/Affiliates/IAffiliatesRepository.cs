/*
 * Exposes build identity: a custom build ID, flags for affiliate and meshnet builds, and a
 * dictionary of string values.
 */
namespace LorbeRel.Core.Interfaces.Affiliates;

using System.Collections.Generic;

public interface IAffiliatesRepository
{
    string CustomBuildId { get; }

    bool IsAffiliateBuild();

    bool IsMeshnetBuild { get; }

    Dictionary<string, string> GetValues();
}
