/*
 * Exposes whether this is a restricted build by parsing a constant string on every read.
 */
using LorbeRel.Core.Common;

namespace LorbeRel.Application.Services.Updates.Models;

public static class AppBuild
{
    public static bool IsRestrictedBuild =>
        bool.Parse(Consts.IsRestrictedVersion);
}
