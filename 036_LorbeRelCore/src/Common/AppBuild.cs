/*
 * Re-parses the restricted-version constant on each read; bool.Parse throws on non-boolean text.
 */
using LorbeRel.Core;

namespace LorbeRel.Core.Common;

public static class AppBuild
{
    public static bool IsRestrictedBuild => bool.Parse(Consts.IsRestrictedVersion);
}
