namespace BrareVan.LorbeRel.Startup.Ordering;

/// <summary>
/// Marks a startup step that must run in its registration order rather than in parallel.
/// </summary>
public interface IOrderedStep
{
}
