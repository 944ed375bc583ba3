using Caliburn.Micro;
using LorbeRel.Application.Core.Common;
using LorbeRel.Application.Core.Navigation;
using LorbeRel.Application.Core.ViewModels.Settings.AllowIncomingConnectionsBlock;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Application.Core.ViewModels.Settings.LocalNetworkBlock;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Core.ViewModels.Settings.AdvancedSettings
{
    [SettingsPage(SettingType.AdvancedSettings)]
    public class AdvancedSettingsViewModel : TabScreen
    {
        private readonly IAppSettingsManager _settings;
        private readonly IAutoConnector _autoConnector;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly IProtocolSetter _protocolSetter;
        private readonly IDiagnosticsLauncher _diagnostics;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IMessagingBus _messagingBus;
        private readonly AutoConnectSettingViewModel _autoConnectSettingViewModel;
        private readonly IUiVpnConnection _vpnConnection;
        private readonly IAppAnalytics _appAnalytics;
        private readonly IReconnectionManager _reconnectionManager;

        public string Title { get; set; } = Translations.AdvancedText;
        public override string DisplayName { get; set; } = Translations.AdvancedText;

        public AdvancedSettingsViewModel(
            IAppSettingsManager settings,
            CustomDnsSettingViewModel customDns,
            LocalNetworkBlockSettingsViewModel localNetworkBlockSettings,
            IDiagnosticsLauncher diagnostics,
            IMessagingBus messagingBus,
            IMessageBoxService messageBoxService,
            AutoConnectSettingViewModel autoConnectSettingViewModel,
            IUiVpnConnection vpnConnection,
            IAppAnalytics appAnalytics,
            IProtocolSetter protocolSetter,
            IRemoteConfigSettingsManager remoteConfigSettings,
            IReconnectionManager reconnectionManager,
            IAutoConnector autoConnector,
            AllowIncomingConnectionViewModel allowIncomingConnectionBlockSettings)
            : base("605meor309", "328qrcx666", "advanced_settings_tab")
        {
            _settings = settings;
            _protocolSetter = protocolSetter;
            CustomDns = customDns;
            LocalNetworkBlockSettings = localNetworkBlockSettings;
            _diagnostics = diagnostics;
            _messagingBus = messagingBus;
            _messageBoxService = messageBoxService;
            _autoConnectSettingViewModel = autoConnectSettingViewModel;
            _vpnConnection = vpnConnection;
            _appAnalytics = appAnalytics;
            _remoteConfigSettings = remoteConfigSettings;
            _autoConnector = autoConnector;
            AllowIncomingConnection = allowIncomingConnectionBlockSettings;
            // Caliburn.Micro's ConductWith ties each child's activation to this screen, and
            // CustomDnsSettingViewModel loads its saved hosts only on activation.
            allowIncomingConnectionBlockSettings.ConductWith(this);
            localNetworkBlockSettings.ConductWith(this);
            customDns.ConductWith(this);
            _settings.VpnProtocolChanged += OnVpnProtocolChanged;

            Weight = 4;
            _reconnectionManager = reconnectionManager;
        }

        public bool CanSendData
        {
            get => _settings.Get().CanSendAnonymousData;
            // The setter starts SendAnalytics without awaiting it, so the stored value and the
            // property notification change only when that task finishes.
            set => SendAnalytics(value);
        }

        private async Task SendAnalytics(bool value)
        {
            // The order differs by direction: on opt-in, analytics is enabled before the change
            // notification is raised, and on opt-out both bus messages are raised before
            // DisableAnalytics runs.
            if (value)
            {
                _settings.Save(s => s.CanSendAnonymousData = value);
                await _appAnalytics.EnableAnalytics();
                await _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("739zmms421", value));
            }
            else
            {
                _settings.Save(s => s.CanSendAnonymousData = value);
                await _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("739zmms421", value));
                await _messagingBus.RaiseEvent(new UserOptOutFromAnalyticsMessage(TabName));
                _appAnalytics.DisableAnalytics();
            }
            // Raised on both paths and not awaited.
            _messagingBus.RaiseEvent(new NotificationCenterResubscribeEvent());
            NotifyOfPropertyChange(nameof(CanSendData));
        }

        public CustomDnsSettingViewModel CustomDns { get; }

        public LocalNetworkBlockSettingsViewModel LocalNetworkBlockSettings { get; }

        public AllowIncomingConnectionViewModel AllowIncomingConnection { get; }

        public bool ObfuscatedServersOnly
        {
            get => _settings.IsObfuscationVpnProtocolEnabled();
            set
            {
                ToggleObfuscatedSwitch(value);
                _autoConnectSettingViewModel.NotifyRecommendedProtocolChanged();
                NotifyOfPropertyChange(nameof(ObfuscatedServersOnly));
            }
        }

        /// <summary>
        /// The switch can be toggled only while the stored protocol is Wireguard or CalroRio.
        /// </summary>
        public bool ObfuscatedSwitchEnabled =>
            _settings.Get().VpnProtocol == VpnProtocol.Wireguard || _settings.Get().VpnProtocol == VpnProtocol.CalroRio;

        private async void ToggleObfuscatedSwitch(bool preferToEnable)
        {
            var reconnect = false;
            var connectionState = await _vpnConnection.State();

            // A null state also counts as connected here, so the user is asked to confirm a
            // reconnect.
            if (connectionState?.State != VpnState.Disconnected)
            {
                if (ReconnectOnObfuscationChangeConfirmed())
                {
                    reconnect = true;
                }
                else
                {
                    // Declining leaves the setting unchanged, and re-raising the property lets the
                    // bound toggle show the stored value again.
                    NotifyOfPropertyChange(nameof(ObfuscatedServersOnly));
                    return;
                }
            }

            // With the quick-connect group selected, the explanation prompt is skipped. For any
            // other group, the user must confirm it before anything changes.
            if (_autoConnectSettingViewModel.SelectedGroup is AutoConnectQuickConnectGroup || ObfuscatedValueChangeConfirmed())
            {
                _autoConnector.ResetAutoConnectTarget();
                _settings.SetVpnObfuscationProtocol(preferToEnable);

                if (_autoConnectSettingViewModel.UseRecommendedProtocolEnabled)
                {
                    var setter = _protocolSetter;
                    var protocol = preferToEnable
                        ? await _remoteConfigSettings.RecommendedObfuscatedConnectionProtocol()
                        : await _remoteConfigSettings.RecommendedConnectionProtocol();

                    setter.SetConnectionProtocol(protocol);
                }

                _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("631qtrp255", preferToEnable));

                // The reconnect runs only after the new setting and protocol are saved, so the
                // previous server is reached again under the new setting.
                if (reconnect)
                {
                    await _vpnConnection.Disconnect();
                    await _reconnectionManager.ReconnectToPreviousServer();
                }
            }
        }

        private bool ReconnectOnObfuscationChangeConfirmed()
        {
            // The prompt is chosen from the value still stored, that is the state before the
            // change. A null result from the dialog counts as a refusal.
            return _messageBoxService.ShowYesNoConfirmation(_settings.IsObfuscationVpnProtocolEnabled()
                ? Translations.ReconnectOnChangeObfuscatedWhileEnabledPrompt
                : Translations.ReconnectOnChangeObfuscatedWhileDisabledPrompt,
                Translations.ReconnectText,
                Translations.CancelText) ?? false;
        }

        private bool ObfuscatedValueChangeConfirmed()
        {
            return _messageBoxService.ShowYesNoConfirmation(
                Translations.ObfuscatedTurnOnExplanationText,
                Translations.Yes,
                Translations.No) ?? false;
        }

        public void RunDiagnostics()
        {
            // The notification is raised before launching, so it is sent even if the launch fails.
            _messagingBus.RaiseEvent(new AdvancedBaseSettingsChangedNotification("209ptbs905", string.Empty));
            try
            {
                _diagnostics.Start();
            }
            catch (Win32Exception)
            {
            }
        }

        private void OnVpnProtocolChanged(object sender, EventArgs<VpnProtocol> e)
        {
            NotifyOfPropertyChange(nameof(ObfuscatedServersOnly));
            NotifyOfPropertyChange(nameof(ObfuscatedSwitchEnabled));
        }
    }
}
