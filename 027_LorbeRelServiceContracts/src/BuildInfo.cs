/*
 * Holds one fixed UTC timestamp, built from a raw tick count, for code inside this assembly.
 */
namespace LorbeRel.Service.Contracts
{
    internal static class BuildInfo
    {
        internal static readonly System.DateTime BuildDateUtc = new System.DateTime(639130693975856626L, System.DateTimeKind.Utc);
    }
}
