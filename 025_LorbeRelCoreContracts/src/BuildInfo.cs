/*
 * Holds one fixed UTC build timestamp, constructed from a raw tick count.
 */
using System;

namespace LorbeRel.Core.Contracts;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new(639130693717002467, DateTimeKind.Utc);
}
