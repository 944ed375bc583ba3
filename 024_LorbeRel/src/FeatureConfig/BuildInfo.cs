/*
 * Holds the build time as a UTC DateTime made from a raw tick count.
 */
namespace LorbeRel.FeatureConfig
{
    static class BuildInfo
    {
        internal static readonly System.DateTime BuildDateUtc = new System.DateTime(639130694410127967L, System.DateTimeKind.Utc);
    }
}
