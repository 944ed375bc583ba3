/*
 * Holds a fixed UTC build timestamp built from a raw tick count.
 */
using System;

namespace LorbeRel.Application.Services;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130691455729190L, DateTimeKind.Utc);
}
