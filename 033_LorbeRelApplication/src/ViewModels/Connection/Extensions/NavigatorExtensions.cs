/*
 * Adds INavigator shortcuts that open particular settings tabs by passing a fixed route string to
 * NavigateToSettingsTab, along with the caller's cancellation token. The expand variant adds a
 * query naming an action to the autoconnect route, so both autoconnect methods go to the same tab.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using Uri = BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace LorbeRel.Application.ViewModels.Connection.Extensions;

#nullable enable
public static class NavigatorExtensions
{
    public const string AutoConnect = "autoconnect";
    public const string AutoConnectWithExpand = "autoconnect?action=ShowAutoConnectSettings";

    public static Task NavigateToAutoConnectSettings(this INavigator navigator, in CancellationToken ct) =>
        navigator.NavigateToSettingsTab(AutoConnect, in ct);

    public static Task NavigateToAutoConnectSettingsAndExpand(
        this INavigator navigator,
        in CancellationToken ct) =>
        navigator.NavigateToSettingsTab(AutoConnectWithExpand, in ct);

    public static Task NavigateToConnectionSettings(this INavigator navigator, in CancellationToken ct) =>
        navigator.NavigateToSettingsTab("connection", in ct);
}
