/*
 * A navigation target URI plus an optional Source, which may be null.
 */
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public class NavigationRequest
{
    public string? Source { get; init; }

    public NavigationUri Uri { get; init; }
}
