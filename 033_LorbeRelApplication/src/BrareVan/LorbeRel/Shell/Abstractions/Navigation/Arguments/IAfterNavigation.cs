/*
 * Called with the navigation arguments once a navigation has been made.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;

public interface IAfterNavigation
{
    Task OnAfterNavigation(NavigationArgs args, CancellationToken ct);
}
