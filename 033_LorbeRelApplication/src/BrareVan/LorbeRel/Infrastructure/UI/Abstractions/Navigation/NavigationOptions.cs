using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

/// <summary>
/// Where a view is reached: the URI pattern navigation requests are matched against.
/// </summary>
public class NavigationOptions(NavigationUri uri)
{
    public NavigationUri Uri { get; } = uri;

    public static implicit operator NavigationOptions(NavigationUri uri) => new(uri);
}
