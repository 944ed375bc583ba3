/*
 * Adds shortcuts on INavigator that each open a fixed main-tab URI: one for the Meshnet index and
 * three for File Sharing pages. Each shortcut forwards its URI and the token to NavigateToMainTab
 * and returns that task without awaiting it.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

namespace LorbeRel.Application.UIServices.Navigation
{
    public static class NavigatorExtensions
    {
        /// <summary>
        /// The token is taken by readonly reference through in and is passed on unchanged.
        /// </summary>
        public static Task NavigateToMeshnet(this INavigator navigator, in CancellationToken ct)
        {
            return navigator.NavigateToMainTab(MeshnetUri.Index, ct);
        }

        public static Task NavigateToFileSharing(this INavigator navigator, in CancellationToken ct)
        {
            return navigator.NavigateToMainTab(FileSharingUri.Index, ct);
        }

        public static Task NavigateToFileSharingHistory(this INavigator navigator, in CancellationToken ct)
        {
            return navigator.NavigateToMainTab(FileSharingUri.History, ct);
        }

        public static Task NavigateToFileSharingNewTransfer(this INavigator navigator, in CancellationToken ct)
        {
            return navigator.NavigateToMainTab(FileSharingUri.NewTransfer, ct);
        }
    }
}
