using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

/// <summary>
/// Navigates the shell to an in-app URI.
/// </summary>
public interface INavigator
{
    Task Navigate(NavigationUri uri, CancellationToken ct = default);
}
