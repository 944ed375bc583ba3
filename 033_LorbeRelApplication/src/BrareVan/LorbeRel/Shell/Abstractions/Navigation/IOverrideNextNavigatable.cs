namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

/// <summary>
/// A container that decides which child takes the next path segment.
/// </summary>
public interface IOverrideNextNavigatable
{
    object GetNext();
}
