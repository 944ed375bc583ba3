/*
 * Holds a fixed UTC build timestamp built from a raw tick count.
 */
using System;

namespace LorbeRel.Core
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new (639130693868241875L, DateTimeKind.Utc);
    }
}
