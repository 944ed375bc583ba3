namespace BrareVan.LorbeRel.Vpn.Contracts;

/// <summary>
/// Gives code one place to get the assembly holding this namespace, for scanning it by reflection.
/// </summary>
public static class AssemblyMarker
{
    public static readonly System.Reflection.Assembly Value = typeof(AssemblyMarker).Assembly;
}
