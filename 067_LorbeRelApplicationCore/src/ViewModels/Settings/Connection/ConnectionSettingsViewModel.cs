namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    using Caliburn.Micro;
    using LorbeRel.Application.Core.Extensions;
    using LorbeRel.Application.Core.Services.Localization;
    using LorbeRel.Application.Core.ViewModels.Settings;
    using LorbeRel.Application.Core.ViewModels.Settings.AllowIncomingConnectionsBlock;
    using LorbeRel.Application.Core.ViewModels.Settings.LocalNetworkBlock;
    using LorbeRel.Core.Interfaces.Analytics;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Resources;
    using Melranex.UI.Controls.Controls.Navigation;

    /// <summary>
    /// Represents the data contract for view-model which is responsible for displaying different ConnectionSettings.
    /// </summary>
    [SettingsPage(SettingType.Connection)]
    public class ConnectionSettingsViewModel : Screen, ISettingsBreadcrumb
    {
        private readonly ITranslationProvider _translationProvider;

        /// <inheritdoc/>
        public IBreadcrumb ParentCrumb { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettingsViewModel"/> class.
        /// </summary>
        /// <param name="trustedWifiSettings">TrustedWifiSettingsViewModel.</param>
        /// <param name="localNetworkSettings">View model that holds actions about network isolation block.</param>
        /// <param name="allowIncomingConnectionSettings">View model that holds actions about allow incoming connections block.</param>
        /// <param name="dnsSettings">View model that holds actions about private dns.</param>
        /// <param name="autoConnectSetting">Auto connect settings view model.</param>
        /// <param name="autoConnectOnStartup">Auto connect on startup view model.</param>
        /// <param name="translationProvider">Provides access to the translated ui strings.</param>
        public ConnectionSettingsViewModel(
            TrustedWifiViewModel trustedWifiSettings,
            LocalNetworkBlockSettingsViewModel localNetworkSettings,
            AllowIncomingConnectionViewModel allowIncomingConnectionSettings,
            DnsSettingViewModel dnsSettings,
            AutoConnectSettingViewModel autoConnectSetting,
            AutoConnectOnStartupViewModel autoConnectOnStartup,
            ITranslationProvider translationProvider)
        {
            TrustedWifiSettings = trustedWifiSettings;
            LocalNetworkSettings = localNetworkSettings;
            AllowIncomingConnectionSettings = allowIncomingConnectionSettings;
            DnsSettings = dnsSettings;
            AutoConnectSetting = autoConnectSetting;
            // The translation provider is kept in a field, though the constructor itself uses only
            // the parameter.
            _translationProvider = translationProvider;
            AutoConnectOnStartup = autoConnectOnStartup;

            // Each child screen is conducted by this page so that its activation and deactivation
            // follow this screen; that is what triggers their OnActivateAsync loads.
            trustedWifiSettings.ConductWith(this);
            localNetworkSettings.ConductWith(this);
            allowIncomingConnectionSettings.ConductWith(this);
            dnsSettings.ConductWith(this);
            autoConnectSetting.ConductWith(this);
            autoConnectOnStartup.ConductWith(this);
            // Title is recomputed from the translation table, so it has to be re-announced when
            // the language changes or the header keeps the old text.
            translationProvider.ExecuteOnLanguageChanged(() => NotifyOfPropertyChange(nameof(Title)));
        }

        /// <summary>
        /// Title is always read from the translation key; the setter is empty so bindings that
        /// write to it change nothing.
        /// </summary>
        public string Title
        {
            get => TranslationKeys.Connection.GetValue();
            set { }
        }

        /// <summary>
        /// Gets or sets view model that represents trusted Wi-Fi settings.
        /// </summary>
        public TrustedWifiViewModel TrustedWifiSettings { get; set; }

        /// <summary>
        /// Gets or sets view model that represents network isolation settings.
        /// </summary>
        public LocalNetworkBlockSettingsViewModel LocalNetworkSettings { get; set; }

        /// <summary>
        /// Gets or sets the local network block view model.
        /// </summary>
        public AllowIncomingConnectionViewModel AllowIncomingConnectionSettings { get; set; }

        /// <summary>
        /// Gets or sets the Dns settings view model.
        /// </summary>
        public DnsSettingViewModel DnsSettings { get; set; }

        /// <summary>
        /// Gets or sets the Auto connect on startup settings view model.
        /// </summary>
        public AutoConnectOnStartupViewModel AutoConnectOnStartup { get; set; }

        /// <summary>
        /// Gets or sets the Auto connect settings view model.
        /// </summary>
        public AutoConnectSettingViewModel AutoConnectSetting { get; set; }

        /// <inheritdoc/>
        public string AnalyticsItemName => "TODO WVPN-3753";
    }
}
