/*
 * Holds one feed release for display; the version is required and fixed, while title and
 * description are set afterwards.
 */
using System;
using Flare.Net.Internals.Utility;

namespace Flare.Net;

public class ReleaseInfo
{
    public ReleaseInfo(Version version)
    {
        Guard.NotNull(version, nameof(version));

        Version = version;
    }

    public Version Version { get; }
    public string Title { get; set; }
    public string Description { get; set; }
}
