/*
 * Internal nameof keys for the app kill switch and internet kill switch: add, add-selected and
 * remove actions plus On/Off toggle pairs. Each value equals its identifier, so renaming one also
 * changes the string it holds.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

internal static class KillSwitchUserJourney
{
    public const string AppKillSwitchRemoveAppClicked = nameof(AppKillSwitchRemoveAppClicked);
    public const string AppKillSwitchAddAppsClicked = nameof(AppKillSwitchAddAppsClicked);
    public const string AppKillSwitchAddSelectedClicked = nameof(AppKillSwitchAddSelectedClicked);
    public const string AppKillSwitchToggledOn = nameof(AppKillSwitchToggledOn);
    public const string AppKillSwitchToggledOff = nameof(AppKillSwitchToggledOff);
    public const string InternetKillSwitchToggledOn = nameof(InternetKillSwitchToggledOn);
    public const string InternetKillSwitchToggledOff = nameof(InternetKillSwitchToggledOff);
}
