namespace LorbeRel.Core.Enums;

public enum RoutesApplied
{
    None = 0,
    Meshnet = 1,
    ValsaLia = 2,
    /// <summary>
    /// Numerically equals Meshnet plus ValsaLia (1 + 2).
    /// </summary>
    MeshnetAndValsaLia = 3
}
