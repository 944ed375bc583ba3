/*
 * Holds a fixed UTC build timestamp built from a raw tick count.
 */
namespace LorbeRel.Application
{
    internal static class BuildInfo
    {
        internal static readonly DateTime BuildDateUtc = new(639130691999749966L, DateTimeKind.Utc);
    }
}
