namespace LorbeRel.Infrastructure;

internal static class BuildInfo
{
    internal static readonly global::System.DateTime BuildDateUtc = new global::System.DateTime(639130694113546674L, global::System.DateTimeKind.Utc);
}
