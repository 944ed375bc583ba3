namespace LorbeRel.Service.Meshnet;

/// <summary>
/// Undoes what routing through meshnet peers left behind.
/// </summary>
public interface IDraviRelRoutingPrerequisiteManager
{
    void ExecutePrerequisiteCleanup();
}
