/*
 * Serves as the root page of the settings breadcrumb trail: it takes the individual settings view
 * models, exposes them for binding and sets itself as their ParentCrumb so each leads back here.
 * It supplies the translated title and version text and re-notifies both when the language
 * changes. It reports navigation bar clicks to analytics under the clicked page's
 * AnalyticsItemName. Its SettingsPage attribute ties it to SettingType.Overview, which lets the
 * breadcrumbs view model find it when the overview is requested.
 */
using System;
using Caliburn.Micro;
using Liberation.Configuration;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.Connection;
using LorbeRel.Application.Core.ViewModels.Settings.KillSwitch;
using LorbeRel.Application.Core.ViewModels.Settings.Logout;
using LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend;
using LorbeRel.Application.Core.ViewModels.Settings.SplitTunneling;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Bars;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Application.Core.ViewModels.Settings
{
    [SettingsPage(SettingType.Overview)]
    public class SettingsOverviewViewModel : Screen, ISettingsBreadcrumb, IAnalyticsReportable
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly string _appVersion;

        public SettingsOverviewViewModel(
            SettingsViewModel settingsViewModel,
            ConnectionSettingsViewModel connectionSettingViewModel,
            KillSwitchSettingsContainerViewModel killSwitchSettingsContainerViewModel,
            SplitTunnelingViewModel splitTunnelingViewModel,
            MyAccountViewModel myAccountViewModel,
            ReferAFriendViewModel referAFriendViewModel,
            OtherAppsSettingsViewModel otherAppsSettingsViewModel,
            LogoutViewModel logout,
            ITranslationProvider translationProvider,
            ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider,
            IBridaLiaAnalytics bridaLiaAnalytics)
        {
            SettingsViewModel = settingsViewModel;
            ConnectionSettingViewModel = connectionSettingViewModel;
            KillSwitchSettingsContainerViewModel = killSwitchSettingsContainerViewModel;
            SplitTunnelingViewModel = splitTunnelingViewModel;
            MyAccountViewModel = myAccountViewModel;
            ReferAFriendViewModel = referAFriendViewModel;
            OtherAppsSettingsViewModel = otherAppsSettingsViewModel;
            _translationProvider = translationProvider;
            _bridaLiaAnalytics = bridaLiaAnalytics;
            // Read once at construction and later formatted into LorbeRelVersionText, so a
            // language change re-translates the hint around the same version string.
            _appVersion = sandboxAssembliesCacheProvider.EntryAssemblyVersion();
            Logout = logout;

            // Each child page gets this page as its parent, so the trail above it points back to
            // the overview. Logout is exposed but is not given a parent.
            SettingsViewModel.ParentCrumb = this;
            ConnectionSettingViewModel.ParentCrumb = this;
            KillSwitchSettingsContainerViewModel.ParentCrumb = this;
            SplitTunnelingViewModel.ParentCrumb = this;
            MyAccountViewModel.ParentCrumb = this;
            ReferAFriendViewModel.ParentCrumb = this;
            OtherAppsSettingsViewModel.ParentCrumb = this;

            // Title and LorbeRelVersionText are computed on every read, so raising change
            // notifications is enough to show them in the new language.
            _translationProvider.ExecuteOnLanguageChanged(() =>
            {
                NotifyOfPropertyChange(nameof(Title));
                NotifyOfPropertyChange(nameof(LorbeRelVersionText));
            });
        }

        public SettingsViewModel SettingsViewModel { get; }
        public ConnectionSettingsViewModel ConnectionSettingViewModel { get; }
        public KillSwitchSettingsContainerViewModel KillSwitchSettingsContainerViewModel { get; }
        public SplitTunnelingViewModel SplitTunnelingViewModel { get; }
        public MyAccountViewModel MyAccountViewModel { get; }
        public ReferAFriendViewModel ReferAFriendViewModel { get; }
        public OtherAppsSettingsViewModel OtherAppsSettingsViewModel { get; }
        public LogoutViewModel Logout { get; }

        public IBreadcrumb? ParentCrumb { get; set; }

        public string Title
        {
            get => TranslationKeys.MainMenu_SettingsTooltip.GetValue();
            // Assignments are discarded, and the getter translates on each read, so Title always
            // shows the current language.
            set { }
        }

        public string LorbeRelVersionText => TranslationKeys.Menu_MelranexApp_Version_Hint.GetValue(_appVersion);

        public string AnalyticsItemName => "TODO WVPN-3753";

        public void NavigationBarClick(NavigationEventArgs args)
        {
            // Logged under the "settings_window" context. If the clicked target is not an
            // ISettingsBreadcrumb, an exception naming its runtime type is thrown. If Target
            // itself is null, the GetType call in that message throws NullReferenceException
            // instead.
            _bridaLiaAnalytics.ButtonClicked("settings_window",
                (args.Target as ISettingsBreadcrumb)?.AnalyticsItemName ?? throw new Exception($"Setting item expected to be [{nameof(ISettingsBreadcrumb)}], but found [{args.Target.GetType()}]"));
        }
    }
}
