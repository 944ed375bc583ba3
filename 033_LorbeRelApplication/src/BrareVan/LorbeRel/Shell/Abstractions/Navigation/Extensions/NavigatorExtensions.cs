/*
 * Turns named shell screens into INavigator paths and forwards the token unchanged; the in
 * modifier passes it by read-only reference. The tab helpers strip every leading slash from the
 * tab's value before appending it, so "x", "/x" and "//x" all yield the same path. Promotional
 * onboarding reuses the /Onboarding path and adds a query flag.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

/// <summary>
/// Addresses of the shell's own screens.
/// </summary>
public static class NavigatorExtensions
{
    public static Task NavigateToMain(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/Main", ct);

    /// <summary>
    /// Worked example: a tab value of "/x" trims to "x", giving "/Main/x". An empty value gives
    /// "/Main/" with a trailing slash.
    /// </summary>
    public static Task NavigateToMainTab(this INavigator navigator, NavigationUri tab, in CancellationToken ct = default)
        => navigator.Navigate("/Main/" + tab.Value.TrimStart('/'), ct);

    /// <summary>
    /// Same trimming under the settings tab: "x" or "/x" both give "/Main/settings/x".
    /// </summary>
    public static Task NavigateToSettingsTab(this INavigator navigator, NavigationUri tab, in CancellationToken ct = default)
        => navigator.Navigate("/Main/settings/" + tab.Value.TrimStart('/'), ct);

    public static Task NavigateToLogin(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/Login", ct);

    public static Task NavigateToNoNetLogin(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/NoNetLogin", ct);

    public static Task NavigateToLoading(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/Loading", ct);

    public static Task NavigateToClosing(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/Closing", ct);

    public static Task NavigateToOnboarding(this INavigator navigator, in CancellationToken ct = default) => navigator.Navigate("/Onboarding", ct);

    /// <summary>
    /// Differs from NavigateToOnboarding only by the promotional=true query string.
    /// </summary>
    public static Task NavigateToOnboardingPromotional(this INavigator navigator, in CancellationToken ct = default)
        => navigator.Navigate("/Onboarding?promotional=true", ct);
}
