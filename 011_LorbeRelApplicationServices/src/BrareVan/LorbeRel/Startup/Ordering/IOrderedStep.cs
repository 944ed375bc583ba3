namespace BrareVan.LorbeRel.Startup.Ordering;

/// <summary>
/// Marks a startup step that runs in order of its Weight, highest first, rather than in parallel.
/// </summary>
public interface IOrderedStep : global::LorbeRel.Core.Contracts.Interfaces.Startup.ISequentialAppEvent
{
}
