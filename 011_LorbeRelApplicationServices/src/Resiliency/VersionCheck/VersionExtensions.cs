#nullable enable
using System;

namespace LorbeRel.Application.Services.Resiliency.VersionCheck;

public static class VersionExtensions
{
    private static readonly Version _empty = new(0, 0, 0, 0);

    public static bool IsEmpty(this Version? @this) =>
        @this == null || _empty.Equals(@this.Normalize());

    /// <summary>
    /// A Version built from two or three parts has Build or Revision set to -1. So 0.0 would not
    /// equal _empty until those parts become 0.
    /// </summary>
    private static Version Normalize(this Version version)
    {
        if (version.Build < 0 || version.Revision < 0)
        {
            return new Version(version.Major, version.Minor, version.Build < 0 ? 0 : version.Build, version.Revision < 0 ? 0 : version.Revision);
        }

        return version;
    }
}
