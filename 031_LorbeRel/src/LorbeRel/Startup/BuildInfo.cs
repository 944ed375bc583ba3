/*
 * Holds one fixed build timestamp, stored as a UTC tick count.
 */
using System;

namespace LorbeRel.Startup
{
    static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new DateTime(639130694002443268, DateTimeKind.Utc);
    }
}
