using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

/// <summary>
/// Asks the main screen to open the tab whose URI pattern matches.
/// </summary>
public class NavigationRequested : IUiEvent
{
    public string? Source { get; init; }

    public NavigationUri Uri { get; init; }
}
