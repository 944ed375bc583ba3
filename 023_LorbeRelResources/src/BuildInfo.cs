/*
 * Exposes one fixed UTC timestamp, built from a raw 100-nanosecond tick count, as read-only build
 * data.
 */
using System;

#pragma warning disable CheckNamespace
// ReSharper disable once CheckNamespace
namespace LorbeRel.Resources;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694876937298, DateTimeKind.Utc);
}
