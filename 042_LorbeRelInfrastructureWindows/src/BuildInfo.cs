/*
 * Exposes one fixed UTC timestamp, built from a constant tick count.
 */
using System;

namespace LorbeRel.Infrastructure.Windows;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694453862503L, DateTimeKind.Utc);
}
