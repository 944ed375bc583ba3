/*
 * Backs the auto-connect settings tab. It shows and edits whether auto-connect runs on startup,
 * the auto-connect type, the server group and item to connect to, and the VPN connection protocol.
 * Every getter reads the auto-connector or the saved app settings, and every setter writes
 * straight back to them. Choosing a group refills Items and picks a SelectedItem, and the item
 * setter then stores the secondary selection and recomputes the connect target. Protocol changes
 * first ask the user to accept any side effects in message boxes, then save the protocol, raise
 * notifications on the messaging bus and, if a connection was active, reconnect.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Resources.Properties;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.Threading;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Notifications.Popups;
using CollectionExtensions = LorbeRel.Shared.CollectionExtensions;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    [SettingsPage(SettingType.AutoConnect)]
    public class AutoConnectSettingViewModel : TabScreen, IListenUserChanged, IHandle<EnableAutoConnectMessage>
    {
        /// <summary>
        /// Supplies the auto-connect groups; it is queried when groups are reloaded, and by
        /// GetSettingsGroup when the local Groups collection is still empty.
        /// </summary>
        private readonly IAutoConnectServersGroups _groups;
        private readonly LorbeRel.Core.Interfaces.AutoConnect.IAutoConnector _autoConnector;
        private readonly IAppSettingsManager _settings;
        private readonly IRemoteConfigSettingsManager _remoteConfigSettings;
        private readonly LorbeRel.Core.Interfaces.Settings.IProtocolSetter _protocolSetter;
        private readonly IMessagingBus _messagingBus;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IUiVpnConnection _vpnConnection;
        private readonly IReconnectionManager _reconnectionManager;
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IThreatProtectionAnalytics _tpAnalytics;
        private readonly IThreatProtectionInitiator _threatProtectionInitiator;
        /// <summary>
        /// Checked by UpdateRecommendedProtocol, which forces OpenVpnUdp as the recommended
        /// protocol when this is null.
        /// </summary>
        private readonly CurrentUser _currentUser;
        /// <summary>
        /// Backing field for SelectedItem; the setter ignores null, so once an item is stored it is
        /// never cleared.
        /// </summary>
        private AutoConnectGroupItem _selectedItem;

        public override string DisplayName { get; set; } = Translations.AutoConnectText;
        public string Title { get; set; } = Translations.AutoConnectText;
        public bool EnableAutoConnectOnWireless { get; set; } = true;

        /// <summary>
        /// ConductWith makes TrustedWifiBox a conducted child of this screen, so its activation and
        /// deactivation follow this tab's lifecycle.
        /// </summary>
        public AutoConnectSettingViewModel(
            IAutoConnectServersGroups groups,
            LorbeRel.Core.Interfaces.AutoConnect.IAutoConnector autoConnector,
            IAppSettingsManager settings,
            IMessagingBus messagingBus,
            IMessageBoxService messageBoxService,
            TrustedWifiBoxViewModel trustedWifiBox,
            IUiVpnConnection vpnConnection,
            CurrentUser currentUser,
            LorbeRel.Core.Interfaces.Settings.IProtocolSetter protocolSetter,
            IRemoteConfigSettingsManager remoteConfigSettings,
            IReconnectionManager reconnectionManager,
            IMeshnetStateController meshnetStateController,
            IThreatProtectionAnalytics tpAnalytics,
            IThreatProtectionInitiator threatProtectionInitiator) : base("605meor309", "762fnny989", "auto_connect_setting_tab")
        {
            _remoteConfigSettings = remoteConfigSettings;
            _currentUser = currentUser;
            _groups = groups;
            _autoConnector = autoConnector;
            _settings = settings;
            _protocolSetter = protocolSetter;
            _messagingBus = messagingBus;
            _messageBoxService = messageBoxService;
            TrustedWifiBox = trustedWifiBox;
            TrustedWifiBox.ConductWith(this);

            // Recommended is left out of the picker because it is switched through
            // UseRecommendedProtocolEnabled, which saves Recommended as the protocol.
            AvailableConnectionProtocols = new ObservableCollection<ConnectionProtocol>(
                CollectionExtensions.GetEnumValues<ConnectionProtocol>()
                    .Where(x => x != ConnectionProtocol.Recommended));
            AvailableAutoConnectTypes = new ObservableCollection<AutoConnectType>(
                CollectionExtensions.GetEnumValues<AutoConnectType>());

            _vpnConnection = vpnConnection;
            _reconnectionManager = reconnectionManager;
            _meshnetStateController = meshnetStateController;
            _tpAnalytics = tpAnalytics;
            _threatProtectionInitiator = threatProtectionInitiator;
            UpdateConnectionProtocol();
            Weight = 1;
        }

        public BindableCollection<AutoConnectGroup> Groups { get; } = new BindableCollection<AutoConnectGroup>();

        public BindableCollection<AutoConnectGroupItem> Items { get; } = new BindableCollection<AutoConnectGroupItem>();

        public int OnUserChangedUpdatePriority => 1;

        /// <summary>
        /// Called from the constructor, on activation and after the recommended toggle changes.
        /// </summary>
        private async Task UpdateConnectionProtocol()
        {
            await UpdateConnectionProtocolByRecommendedValue();
        }

        public TrustedWifiBoxViewModel TrustedWifiBox { get; set; }

        public ObservableCollection<ConnectionProtocol> AvailableConnectionProtocols { get; set; }

        public ObservableCollection<AutoConnectType> AvailableAutoConnectTypes { get; set; }

        public ConnectionProtocol RecommendedConnectionProtocol { get; set; }

        /// <summary>
        /// The getter reports only the first stored type, and the setter stores a one-element
        /// array, so this page keeps a single type selected.
        /// </summary>
        public AutoConnectType SelectedAutoConnectType
        {
            get => _autoConnector.SelectedAutoConnectTypes().FirstOrDefault();
            set
            {
                // This reads the current type before the new one is stored, so the periodic task
                // stops when leaving LastUsed or AnyServer, and also when the same type is chosen
                // again.
                if (SelectedAutoConnectType == AutoConnectType.LastUsed ||
                    SelectedAutoConnectType == AutoConnectType.AnyServer)
                {
                    _autoConnector.StopAutoConnectPeriodicTask();
                }

                // Analytics report the old type as turned off before the new one as turned on.
                SendSelectedAutoConnectTypeAnalytics(SelectedAutoConnectType, false);
                SendSelectedAutoConnectTypeAnalytics(value, true);
                _autoConnector.SetSelectedAutoConnectTypes(new[] { value });
                _messagingBus.RaiseEvent(new NotificationCenterResubscribeEvent());
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// The getter resolves the group from the stored primary selection on every read; it never
        /// returns null, because GetSettingsGroup falls back to a quick-connect group.
        /// </summary>
        public AutoConnectGroup SelectedGroup
        {
            get
            {
                return GetSettingsGroup();
            }

            set
            {
                var previousValue = GetSettingsGroup();
                var groupWithConnectToAllServers = value;
                // Only a change of group id does anything. A null value differs from the previous
                // id, so it falls back to the previous group: with stored id "X", assigning null
                // rewrites the primary selection as "X" and reloads its items.
                if (groupWithConnectToAllServers?.AutoConnectGroupId != previousValue?.AutoConnectGroupId)
                {
                    groupWithConnectToAllServers ??= previousValue;
                    _autoConnector.SetAutoConnectPrimarySelection(groupWithConnectToAllServers.AutoConnectGroupId);
                    // Waits for the new group's items so SelectedItem can be chosen before
                    // UpdateGroupItems runs. It keeps an item with the same id if the new group
                    // has one, otherwise it takes the first item.
                    var items = groupWithConnectToAllServers.GetItems().Result;
                    SelectedItem = items.FirstOrDefault(x => x.AutoConnectGroupItemId == SelectedItem?.AutoConnectGroupItemId)
                                   ?? items.FirstOrDefault();
                    UpdateGroupItems();
                    NotifyOfPropertyChange();
                    // AutoConnectToRecommendedSelected is derived from SelectedGroup, so it needs
                    // its own notification.
                    NotifyOfPropertyChange(nameof(AutoConnectToRecommendedSelected));
                }
            }
        }

        /// <summary>
        /// Each non-null assignment stores the secondary selection and recomputes the target, even
        /// when Set finds the value unchanged and raises no notification.
        /// </summary>
        public AutoConnectGroupItem SelectedItem
        {
            get => _selectedItem;

            set
            {
                if (value != null)
                {
                    Set(ref _selectedItem, value);
                    SetAutoConnectSecondaryOption();
                    SetAutoConnectTarget();
                }
            }
        }

        /// <summary>
        /// The getter rereads the saved protocol. If SetConnectionProtocol is cancelled in a
        /// dialog, the notification raised right after makes the view show the old protocol again.
        /// </summary>
        public ConnectionProtocol SelectedConnectionProtocol
        {
            get => _settings.GetConnectionProtocol();
            set
            {
                SetConnectionProtocol(value);
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Each assignment saves the startup status, raises a settings notification and recomputes
        /// the target. Activation assigns the stored value back, which runs all of this even when
        /// nothing changed.
        /// </summary>
        public bool AutoConnectEnabled
        {
            get => _autoConnector.IsAutoConnectEnabledOnStartup();
            set
            {
                _autoConnector.SetAutoConnectOnStartupStatus(value);
                _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("452xamh658", value));
                SetAutoConnectTarget();
                NotifyOfPropertyChange();
            }
        }

        public bool IsWifiSecIntroduced => _settings.Get().IsWifiSecIntroduced;

        /// <summary>
        /// True exactly when the saved protocol is Recommended; a confirmation dialog in
        /// ToggleRecommendedProtocol can leave it unchanged.
        /// </summary>
        public bool UseRecommendedProtocolEnabled
        {
            get => _settings.Get().ConnectionProtocol == ConnectionProtocol.Recommended;
            set
            {
                ToggleRecommendedProtocol(value);
            }
        }

        /// <summary>
        /// A dialog appears only when recommended is currently off, the VPN is not Disconnected and
        /// the saved protocol differs from the remote recommended one, because turning recommended
        /// on would then switch the active protocol. Refusing the dialog returns with nothing
        /// saved. Turning recommended off never prompts here.
        /// </summary>
        private async Task ToggleRecommendedProtocol(bool value)
        {
            bool reconnect = false;
            var state = await _vpnConnection.State();
            if (!UseRecommendedProtocolEnabled &&
                state.State != ConnectState.Disconnected &&
                _settings.GetConnectionProtocol() !=
                await _remoteConfigSettings.RecommendedConnectionProtocol())
            {
                if (ReconnectOnProtocolChangeConfirmed())
                {
                    reconnect = true;
                }
                else
                {
                    return;
                }
            }

            await SetUseRecommendedProtocolValue(value);
            _messagingBus.RaiseEvent(new GeneralSettingsChangedNotification("972clos536", value));
            NotifyOfPropertyChange(nameof(UseRecommendedProtocolEnabled));
            NotifyRecommendedProtocolChanged();
            
            // The reconnect happens after the new value is saved, so the new connection uses it.
            if (reconnect)
            {
                await ReconnectOnProtocolChange();
            }
        }

        /// <summary>
        /// True for the quick-connect group, which GetSettingsGroup also returns when no stored
        /// group matches.
        /// </summary>
        public bool AutoConnectToRecommendedSelected => SelectedGroup == null || SelectedGroup is AutoConnectQuickConnectGroup;

        /// <summary>
        /// Order: base activation, fetch the connect target, reapply the startup status, refresh
        /// the protocol binding, reload groups and selection, then recompute the recommended
        /// protocol.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await _autoConnector.GetConnectTarget();
            AutoConnectEnabled = _autoConnector.IsAutoConnectEnabledOnStartup();
            NotifyOfPropertyChange(nameof(SelectedConnectionProtocol));
            AutoConnectUpdateValues();
            await UpdateConnectionProtocol();
        }

        /// <summary>
        /// Refreshes both the recommended protocol and the protocol list bound next to it.
        /// </summary>
        public void NotifyRecommendedProtocolChanged()
        {
            NotifyOfPropertyChange(nameof(RecommendedConnectionProtocol));
            NotifyOfPropertyChange(nameof(AvailableConnectionProtocols));
        }

        /// <summary>
        /// Reloads Groups, resets a stored group that no longer exists, and refreshes the bindings.
        /// It then restores the saved secondary selection if Items contains an item with that id.
        /// </summary>
        private async void AutoConnectUpdateValues()
        {
            Groups.Update(await _groups.Groups());
            UpdateSettingsGroup();
            NotifyOfPropertyChange(nameof(SelectedGroup));
            NotifyOfPropertyChange(nameof(SelectedItem));
            if (SelectedGroup != null)
            {
                // Item2 of the stored selection is the secondary (item) id, and Item1 is the
                // primary (group) id.
                var secondarySelection = _autoConnector.GetAutoConnectSelection().Item2;
                UpdateGroupItems();
                var item = Items.FirstOrDefault(i => i.AutoConnectGroupItemId == secondarySelection);
                if (item != null)
                {
                    SelectedItem = item;
                }
            }
        }

        private async Task SetUseRecommendedProtocolValue(bool value)
        {
            // Turning recommended off stores the fixed fallback protocol
            // ConnectionProtocol.ValsaLia instead of restoring an earlier choice.
            _settings.Save(s => s.ConnectionProtocol = value ? ConnectionProtocol.Recommended : ConnectionProtocol.ValsaLia);
            // SelectedConnectionProtocol reads the saved settings, so it must be notified after
            // the save.
            NotifyOfPropertyChange(nameof(SelectedConnectionProtocol));
            await UpdateConnectionProtocol();
        }

        /// <summary>
        /// In recommended mode, the concrete recommended protocol goes to the protocol setter while
        /// the saved settings keep Recommended; groups and selection are then reloaded.
        /// </summary>
        private async Task UpdateConnectionProtocolByRecommendedValue()
        {
            await UpdateRecommendedProtocol();

            if (UseRecommendedProtocolEnabled)
            {
                _protocolSetter.SetConnectionProtocol(RecommendedConnectionProtocol);
                NotifyOfPropertyChange(nameof(SelectedConnectionProtocol));
                AutoConnectUpdateValues();
            }
        }

        /// <summary>
        /// When the stored group id is not empty, is not the RecommendedServer name and is missing
        /// from the loaded Groups, the selection is reset to a quick-connect group. This goes
        /// through the SelectedGroup setter, which writes only when the ids differ.
        /// </summary>
        private void UpdateSettingsGroup()
        {
            var groupInSettings = _autoConnector.GetAutoConnectSelection().Item1;
            if (!string.IsNullOrWhiteSpace(groupInSettings) &&
                groupInSettings != AutoConnectTarget.RecommendedServer.ToString() &&
                Groups.FirstOrDefault(g => g.AutoConnectGroupId == groupInSettings) == null)
            {
                SelectedGroup = new AutoConnectQuickConnectGroup();
            }
        }

        /// <summary>
        /// With no group, Items is emptied. The same item id is kept when present, otherwise the
        /// first item is taken; if Items is empty, the null result is ignored by the SelectedItem
        /// setter and the previous item stays.
        /// </summary>
        private async void UpdateGroupItems()
        {
            Items.Update(SelectedGroup == null ? new List<AutoConnectQuickConnectItem>() : await SelectedGroup.GetItems());
            NotifyOfPropertyChange(nameof(Items));
            SelectedItem = Items.FirstOrDefault(x => x.AutoConnectGroupItemId == SelectedItem?.AutoConnectGroupItemId)
                           ?? Items.FirstOrDefault();
        }

        /// <summary>
        /// An empty stored id becomes the RecommendedServer enum name: for "" the lookup searches
        /// for "RecommendedServer". The loaded Groups are searched when there are any, otherwise
        /// the groups are fetched and waited on. No match yields a new quick-connect group.
        /// </summary>
        private AutoConnectGroup GetSettingsGroup()
        {
            var groupInSettings = _autoConnector.GetAutoConnectSelection().Item1;
            if (string.IsNullOrWhiteSpace(groupInSettings))
            {
                groupInSettings = AutoConnectTarget.RecommendedServer.ToString();
            }

            var group = Groups.Any()
                ? Groups.FirstOrDefault(g => g.AutoConnectGroupId == groupInSettings)
                : _groups.Groups().Result.FirstOrDefault(g => g.AutoConnectGroupId == groupInSettings);
            return group ?? new AutoConnectQuickConnectGroup();
        }

        /// <summary>
        /// Saves the item id as the secondary selection so AutoConnectUpdateValues can restore it
        /// later.
        /// </summary>
        private void SetAutoConnectSecondaryOption()
        {
            if (SelectedItem != null)
            {
                _autoConnector.SetAutoConnectSecondarySelection(SelectedItem.AutoConnectGroupItemId);
            }
        }

        /// <summary>
        /// The order of checks matters: the quick-connect pair wins first. Next, a server targets
        /// its ServerId, a best-server item targets its GroupId, and a secondary country group or
        /// city targets the item id as a group. Any other item type leaves the target unchanged.
        /// </summary>
        private void SetAutoConnectTarget()
        {
            if (SelectedGroup != null)
            {
                if (SelectedItem == null)
                {
                    _autoConnector.ChangeAutoConnectGroupTarget(SelectedGroup.AutoConnectGroupId);
                    return;
                }

                if (SelectedGroup is AutoConnectQuickConnectGroup && SelectedItem is AutoConnectQuickConnectItem)
                {
                    _autoConnector.ChangeAutoConnectGroupTarget(((AutoConnectQuickConnectGroup)SelectedGroup).AutoConnectGroupId);
                    return;
                }

                if (SelectedItem is AutoConnectServer)
                {
                    _autoConnector.ChangeAutoConnectServerTarget(((AutoConnectServer)SelectedItem).ServerId);
                    return;
                }
                
                if (SelectedItem is AutoConnectBestServerItem)
                {
                    _autoConnector.ChangeAutoConnectGroupTarget(((AutoConnectBestServerItem)SelectedItem).GroupId);
                    return;
                }
                
                if (SelectedItem is AutoConnectSecondaryCountryGroup or AutoConnectCity)
                {
                    _autoConnector.ChangeAutoConnectGroupTarget(SelectedItem.AutoConnectGroupItemId);
                    return;
                }
            }
        }

        private async void SetConnectionProtocol(ConnectionProtocol newSelectedProtocol)
        {
            // With Threat Protection enabled, choosing OpenVpnTcp requires turning Threat
            // Protection off first. Cancel aborts the whole change before any other dialog
            // appears.
            if (_threatProtectionInitiator.FeatureState == ThreatProtectionState.Enabled &&
                newSelectedProtocol == ConnectionProtocol.OpenVpnTcp)
            {
                _tpAnalytics.TabOrScreenShowed(string.Empty, "threat_protection_on_open_vpn_tcp_toggle", null);
                if (_messageBoxService.ShowYesCancelConfirmation(Translations.OpenVPNTCPOnWhileUsingThreatProtectionMessage, Translations.TurnOff) == true)
                {
                    _tpAnalytics.ButtonClicked("threat_protection_on_open_vpn_tcp_toggle", "threat_protection_on_open_vpn_tcp_toggle", null);
                    _threatProtectionInitiator.Stop(true);
                }
                else
                {
                    return;
                }
            }
            
            var connectChangeProtocol = true;
            var state = await _vpnConnection.State();
            var reconnect = state.State != ConnectState.Disconnected;
            // Meshnet must be turned off for any protocol but ValsaLia. When it is, the reconnect
            // question is folded into the meshnet dialog, so the user sees only one prompt.
            var disableMeshnet = _settings.Get().IsMeshnetEnabled && newSelectedProtocol != ConnectionProtocol.ValsaLia;

            // Example: with Meshnet on, the VPN connected and OpenVpnTcp chosen, the user gets the
            // turn-off-and-reconnect dialog, and refusing returns without saving.
            if ((disableMeshnet && !DisableMeshnetIfUserAgreed(reconnect)) ||
                (!disableMeshnet && reconnect && !ReconnectOnProtocolChangeConfirmed()))
            {
                return;
            }
            
            if (newSelectedProtocol == ConnectionProtocol.OpenVpnUdp ||
                newSelectedProtocol == ConnectionProtocol.ValsaLia)
            {
                if (SelectedGroup is not AutoConnectQuickConnectGroup &&
                    _settings.IsObfuscationVpnProtocolEnabled())
                {
                    connectChangeProtocol = SetConnectionProtocolAutoConnectTargetsResetConfirmed() &&
                        SetConnectionProtocolObfuscatedDisableConfirmed(newSelectedProtocol == ConnectionProtocol.ValsaLia
                            ? Translations.SwitchingToValsaLiaWillDisableObfuscatedText
                            : Translations.SwitchingToOpenVpnUDPWillDisableObfuscatedText);
                }
                else if (SelectedGroup is not AutoConnectQuickConnectGroup)
                {
                    connectChangeProtocol = SetConnectionProtocolAutoConnectTargetsResetConfirmed();
                }
                else if (_settings.IsObfuscationVpnProtocolEnabled())
                {
                    connectChangeProtocol = SetConnectionProtocolObfuscatedDisableConfirmed(newSelectedProtocol == ConnectionProtocol.ValsaLia
                            ? Translations.SwitchingToValsaLiaWillDisableObfuscatedText
                            : Translations.SwitchingToOpenVpnUDPWillDisableObfuscatedText);
                }
            }
            else if (SelectedGroup is not AutoConnectQuickConnectGroup)
            {
                connectChangeProtocol = SetConnectionProtocolAutoConnectTargetsResetConfirmed();
            }

            if (connectChangeProtocol)
            {
                // The protocol is saved before it is applied, so readers of the settings and the
                // protocol setter agree. Groups are then reloaded, and a reconnect follows only if
                // the VPN was not Disconnected when the change began.
                _settings.Save(x => x.ConnectionProtocol = newSelectedProtocol);
                _protocolSetter.SetConnectionProtocol(newSelectedProtocol);
                _messagingBus.RaiseEvent(
                    new AutoConnectSettingsChangedNotification("378shws637",
                        newSelectedProtocol.GetAnalyticsDescription()));
                AutoConnectUpdateValues();

                if (reconnect)
                {
                    await ReconnectOnProtocolChange();
                }
            }
            
        }

        /// <summary>
        /// Picks the dialog wording by whether a reconnect follows, and stops Meshnet only on a
        /// yes.
        /// </summary>
        private bool DisableMeshnetIfUserAgreed(bool reconnect)
        {
            if (reconnect && DisableMeshnetAndReconnectOnProtocolChangeConfirmed() ||
                !reconnect && DisableMeshnetOnProtocolChangeConfirmed())
            {
                _meshnetStateController.Stop(true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disconnects first, then reconnects to the previous server, so the new connection picks
        /// up the saved protocol.
        /// </summary>
        private async Task ReconnectOnProtocolChange()
        {
            await _vpnConnection.Disconnect();
            await _reconnectionManager.ReconnectToPreviousServer();
        }

        /// <summary>
        /// The == true comparison counts anything but an explicit yes as a refusal. The same rule
        /// holds for every confirmation helper below.
        /// </summary>
        private bool ReconnectOnProtocolChangeConfirmed()
        {
            return _messageBoxService.ShowYesNoConfirmation(Translations.ChangingProtocolWhileConnectedNeedToReconnectAfterwardsOrCancelChange,
                Translations.ChangeAndReconnect, Translations.CancelText) == true;
        }

        private bool DisableMeshnetAndReconnectOnProtocolChangeConfirmed()
        {
            return _messageBoxService.ShowYesCancelConfirmation(Translations.MeshnetDisableMeshnetToSwitchOutOfValsaLia,
                Translations.TurnOffAndReconnect) == true;
        }

        private bool DisableMeshnetOnProtocolChangeConfirmed()
        {
            return _messageBoxService.ShowYesCancelConfirmation(Translations.MeshnetDisableMeshnetToSwitchOutOfValsaLia,
                Translations.TurnOff) == true;
        }

        private bool SetConnectionProtocolAutoConnectTargetsResetConfirmed()
        {
            return _messageBoxService.ShowYesNoConfirmation(Translations.ChangingProtocolWillResetAutoConnectPreferencesText,
                Translations.Yes, Translations.No) == true;
        }

        private bool SetConnectionProtocolObfuscatedDisableConfirmed(string message)
        {
            return _messageBoxService.ShowYesNoConfirmation(message,
                Translations.Yes, Translations.No) == true;
        }

        private async Task UpdateRecommendedProtocol()
        {
            RecommendedConnectionProtocol = _settings.IsObfuscationVpnProtocolEnabled()
                ? await _remoteConfigSettings.RecommendedObfuscatedConnectionProtocol()
                : await _remoteConfigSettings.RecommendedConnectionProtocol();

            if (_currentUser == null)
            {
                RecommendedConnectionProtocol = ConnectionProtocol.OpenVpnUdp;
            }
            NotifyRecommendedProtocolChanged();
        }

        /// <summary>
        /// AnyServer and LastUsed report the given on or off value. Favorite always reports false.
        /// Other types send nothing.
        /// </summary>
        private void SendSelectedAutoConnectTypeAnalytics(AutoConnectType autoConnectType, bool settingValue)
        {
            switch (autoConnectType)
            {
                default:
                    break;
                case AutoConnectType.AnyServer:
                    _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("332kfig563", settingValue));
                    break;
                case AutoConnectType.LastUsed:
                    _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("915tacr965", settingValue));
                    break;
                case AutoConnectType.Favorite:
                    _messagingBus.RaiseEvent(new AutoConnectSettingsChangedNotification("594ugyv895", false));
                    break;
            }
        }

        /// <summary>
        /// Goes through the SelectedAutoConnectType setter, so the periodic-task stop, analytics
        /// and resubscribe event all run as they do for a user choice.
        /// </summary>
        public Task HandleAsync(EnableAutoConnectMessage message, CancellationToken cancellationToken)
        {
            SelectedAutoConnectType = AutoConnectType.AnyServer;
            return Task.CompletedTask;
        }

        /// <summary>
        /// After a user change, the current type is reported again as turned on.
        /// </summary>
        public async Task OnUserChangedAsync(User user)
        {
            SendSelectedAutoConnectTypeAnalytics(SelectedAutoConnectType, true);
        }
    }
}
