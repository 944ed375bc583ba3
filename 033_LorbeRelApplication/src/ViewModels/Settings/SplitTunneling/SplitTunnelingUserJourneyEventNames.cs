/*
 * Split tunneling keys written as literals. The identifiers drop the SplitTunneling prefix that
 * every value carries, so ToggledOn holds "SplitTunnelingToggledOn". Renaming an identifier leaves
 * its value unchanged.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Settings.SplitTunneling;

internal static class SplitTunnelingUserJourneyEventNames
{
    public const string RemoveAppClicked = "SplitTunnelingRemoveAppClicked";
    public const string EnabledForAppsSelected = "SplitTunnelingEnabledForAppsSelected";
    public const string DisabledForAppsSelected = "SplitTunnelingDisabledForAppsSelected";
    public const string AddAppsClicked = "SplitTunnelingAddAppsClicked";
    public const string AddSelectedClicked = "SplitTunnelingAddSelectedClicked";
    public const string ToggledOn = "SplitTunnelingToggledOn";
    public const string ToggledOff = "SplitTunnelingToggledOff";
}
