using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

/// <summary>
/// A view reached through one segment of the navigation path.
/// </summary>
public interface INavigatableSegment
{
    NavigationSegment Segment { get; }
}
