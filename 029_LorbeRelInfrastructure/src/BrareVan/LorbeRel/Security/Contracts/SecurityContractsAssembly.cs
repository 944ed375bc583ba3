namespace BrareVan.LorbeRel.Security.Contracts;

/// <summary>
/// Gives code one place to get the assembly holding this namespace, for scanning it by reflection.
/// </summary>
public static class SecurityContractsAssembly
{
    public static readonly System.Reflection.Assembly Value = typeof(SecurityContractsAssembly).Assembly;
}
