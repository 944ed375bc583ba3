/*
 * Exposes one fixed UTC timestamp, built from a raw tick count, within the assembly.
 */
using System;

namespace LorbeRel.Shared.Extensions.Autofac
{
    internal static class BuildInfo
    {
        /// <summary>
        /// Ticks are 100-nanosecond units, and the Utc kind makes ToUniversalTime return the value
        /// unchanged.
        /// </summary>
        internal static readonly DateTime BuildDateUtc = new DateTime(639130693902493155L, DateTimeKind.Utc);
    }
}
