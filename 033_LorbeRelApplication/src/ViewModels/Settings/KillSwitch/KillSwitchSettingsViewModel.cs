/*
 * Presents the kill switch settings tab. It holds the app and internet kill switch view models
 * plus the app version view model, and gives the settings overview the fixed title, icon, order
 * and automation id it uses to list the tab.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Extensions;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

public class KillSwitchSettingsViewModel : Screen, ISettingsTab
{
    public KillSwitchSettingsViewModel(
        AppKillSwitchSettingsViewModel killSwitchSettings,
        InternetKillSwitchSettingsViewModel internetKillSwitchSettings,
        AppVersionViewModel appVersion)
    {
        AppKillSwitchSettings = killSwitchSettings;
        InternetKillSwitchSettings = internetKillSwitchSettings;
        AppVersion = appVersion;

        // ConductWith makes both child screens activate, deactivate and close along with this tab,
        // so they need no conductor of their own.
        AppKillSwitchSettings.ConductWith(this);
        InternetKillSwitchSettings.ConductWith(this);
    }

    public string UserJourneyEvent => "KillSwitchSettingsSelected";
    public TranslationKeys Title => TranslationKeys.KillSwitch;
    public IconTypes Icon => IconTypes.KillSwitch;
    public int Order => 40;

    public string AutomationId => "KillSwitchSettings";

    public AppKillSwitchSettingsViewModel AppKillSwitchSettings { get; }
    public InternetKillSwitchSettingsViewModel InternetKillSwitchSettings { get; }
    public AppVersionViewModel AppVersion { get; }

    public override string ToString() => $"{Title.GetEnumValue()}.";
}
