/*
 * Exposes a fixed build timestamp, constructed from a raw tick count in UTC.
 */
#pragma warning disable SA1516
namespace LorbeRel.ServiceProxy;

internal static class BuildInfo
{
    internal static readonly DateTime BuildDateUtc = new DateTime(639130693963219242L, DateTimeKind.Utc);
}
