/*
 * A settings page of type Application that groups the app kill switch screen and the internet kill
 * switch screen under one breadcrumb. Both child screens are conducted with this page, so Caliburn
 * activates and deactivates them along with it. The alias makes
 * InternetKillSwitchSettingsViewModel refer to the type in
 * LorbeRel.Application.ViewModels.Settings.KillSwitch, not the same-named class in this namespace.
 */
using InternetKillSwitchSettingsViewModel = LorbeRel.Application.ViewModels.Settings.KillSwitch.InternetKillSwitchSettingsViewModel;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;

namespace LorbeRel.Application.Core.ViewModels.Settings.KillSwitch
{
    [SettingsPage(SettingType.Application)]
    public sealed class KillSwitchSettingsContainerViewModel : Screen, ISettingsBreadcrumb
    {
        private readonly ITranslationProvider _translationProvider;

        public IBreadcrumb ParentCrumb { get; set; }

        public KillSwitchSettingsContainerViewModel(
            KillSwitchSettingsViewModel killSwitchSettings,
            InternetKillSwitchSettingsViewModel internetKillSwitchSettings,
            ITranslationProvider translationProvider)
        {
            KillSwitchSettings = killSwitchSettings;
            InternetKillSwitchSettings = internetKillSwitchSettings;
            _translationProvider = translationProvider;

            // Title's setter discards values, so this assignment only sets DisplayName; Title
            // always reads the current translation.
            DisplayName = Title = TranslationKeys.KillSwitch.GetValue();

            KillSwitchSettings.ConductWith(this);
            InternetKillSwitchSettings.ConductWith(this);

            // Title is read fresh from the translation on each get, so a change notice on language
            // change is enough to relabel it.
            _translationProvider.ExecuteOnLanguageChanged(() =>
            {
                NotifyOfPropertyChange(nameof(Title));
            });
        }

        public KillSwitchSettingsViewModel KillSwitchSettings { get; }
        public InternetKillSwitchSettingsViewModel InternetKillSwitchSettings { get; }

        public string Title
        {
            get => TranslationKeys.KillSwitch.GetValue();
            set { }
        }
        public string AnalyticsItemName => "kill_switch_settings_tab";
    }
}
