/*
 * Manages the auto-connect settings screen. It reads and writes the persisted auto-connect types,
 * server query and fastest flag, builds country, city and dedicated IP selections from the server
 * store, and applies protocol changes. Enabling auto-connect and changing the protocol pass
 * through guard dialogs in a fixed order: first a conflict between the protocol and a Dedicated or
 * TOR auto-connect target, then Threat Protection with TCP, then Meshnet with protocols it cannot
 * keep. A declined dialog either aborts the change or turns auto-connect off, and the UI is told
 * to refresh its protocol display. AutoConnectTurnOffRequested events are handled by Handle.
 */
using MediatR;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ChangeProtocol;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.Extensions;
using IAutoConnectSettingManager = LorbeRel.Application.Core.ViewModels.Settings.AutoConnect.IAutoConnectSettingManager;

namespace LorbeRel.Application.Core.Services.Settings
{
    public class AutoConnectSettingManager : IAutoConnectSettingManager,
        IEventHandler<AutoConnectTurnOffRequested>
    {
        private readonly IAutoConnector _autoConnector;
        private readonly IAutoConnectPersistedSettings _autoConnectSettings;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetStateController _meshnetStateController;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IThreatProtectionInitiator _threatProtectionInitiator;
        private readonly IThreatProtectionAnalytics _tpAnalytics;
        private readonly IProtocolSetter _protocolSetter;
        private readonly IAppSettingsManager _settings;
        private readonly IUiVpnConnection _vpnConnection;
        private readonly ServerStore _serverStore;

        public AutoConnectSettingManager(IAutoConnector autoConnector,
            IAutoConnectPersistedSettings autoConnectSettings,
            IEventFacade eventFacade,
            IMeshnetStateController meshnetStateController,
            IMessageBoxesHandler messageBoxesHandler,
            IThreatProtectionInitiator threatProtectionInitiator,
            IThreatProtectionAnalytics tpAnalytics,
            IProtocolSetter protocolSetter,
            IAppSettingsManager settings,
            IUiVpnConnection vpnConnection,
            ServerStore serverStore)
        {
            _autoConnector = autoConnector;
            _autoConnectSettings = autoConnectSettings;
            _eventFacade = eventFacade;
            _meshnetStateController = meshnetStateController;
            _messageBoxesHandler = messageBoxesHandler;
            _threatProtectionInitiator = threatProtectionInitiator;
            _tpAnalytics = tpAnalytics;
            _protocolSetter = protocolSetter;
            _settings = settings;
            _vpnConnection = vpnConnection;
            _serverStore = serverStore;
        }

        /// <summary>
        /// Only newTypes decides the outcome. When it contains Off, the periodic task keeps running
        /// and no protocol check is made, which is why TurnOffAutoConnectType can call back into
        /// this method without prompting again. Example: the target is Dedicated, the protocol is
        /// MeshnetUdp and newTypes lacks Off. The dialog appears; confirming switches to ValsaLia
        /// and saves newTypes. Declining saves Off through TurnOffAutoConnectType and then returns
        /// early, so newTypes is never saved.
        /// </summary>
        public async Task SetMultipleAutoConnectType(AutoConnectType[] previousTypes, AutoConnectType[] newTypes)
        {
            if (!newTypes.Contains(AutoConnectType.Off))
            {
                _autoConnector.StopAutoConnectPeriodicTask();
            }

            if (!newTypes.Contains(AutoConnectType.Off) && HavingMismatchInSettings(GetSettingsConnectionProtocol()))
            {
                if (!await PromptUserChangeProtocolOrTurnOffAutoConnect())
                {
                    return;
                }
            }

            _autoConnectSettings.SetSelectedAutoConnectTypes(newTypes);

            // The publish is not awaited, so the method does not wait for subscribers.
            _eventFacade.Publish(new NotificationCenterResubscribed()).SafeIgnore();
        }

        public AutoConnectType[] GetCurrentAutoConnectTypes()
        {
            return _autoConnectSettings.SelectedAutoConnectTypes();
        }

        public ConnectionProtocol GetSettingsConnectionProtocol()
        {
            return _settings.GetConnectionProtocol();
        }

        public VpnServerQuery GetAutoConnectQuery()
        {
            return _autoConnectSettings.GetAutoConnectServerQuery();
        }

        public void SetAutoConnectQuery(VpnServerQuery query)
        {
            _autoConnectSettings.ChangeAutoConnectServerQuery(query);
        }

        public bool GetAutoConnectFastest()
        {
            return _autoConnectSettings.GetAutoConnectFastest();
        }

        public void SetAutoConnectFastest(bool fastest)
        {
            _autoConnectSettings.ChangeAutoConnectFastest(fastest);
        }

        public async Task<CountryList[]> GetCountriesForGroup(ServerGroup serverGroup)
        {
            var countriesInGroup = await _serverStore.GetCountriesForCategoryByServerGroup(serverGroup);
            return countriesInGroup;
        }

        /// <summary>
        /// Returns every ServerGroup value except AllServers, sorted by GetEnumCustomOrder rather
        /// than by numeric enum value.
        /// </summary>
        public IEnumerable<ServerGroup> GetAvailableServerGroups()
        {
            return CollectionExtensions.GetEnumValues<ServerGroup>()
                .Where(x => x != ServerGroup.AllServers)
                .OrderBy(x => x.GetEnumCustomOrder());
        }

        /// <summary>
        /// Maps the saved query onto the country picker in four cases. A null country list gives
        /// CountrySettings.Empty. No saved country selects the pinned items. A saved country that
        /// is absent from the list also selects them and sets SelectedCityReset. A matching country
        /// is selected and its cities are loaded.
        /// </summary>
        public async Task<CountrySettings> GetCountrySettingsForCountry(IEnumerable<CountryGroupListEntry> countries, ServerGroup serverGroup)
        {
            if (countries is null)
            {
                return CountrySettings.Empty;
            }

            var query = GetAutoConnectQuery();
            if (query.CountryId is null)
            {
                return new CountrySettings
                {
                    IsPinnedItemCountrySelected = true,
                    IsPinnedItemCityIpSelected = true,
                    SelectedCityReset = false,
                    ShowCity = false,
                    Country = null,
                    Cities = null
                };
            }
            var country = countries.FirstOrDefault(x => x.Country.CountryID == query.CountryId);
            if (country is null)
            {
                return new CountrySettings
                {
                    IsPinnedItemCountrySelected = true,
                    IsPinnedItemCityIpSelected = true,
                    SelectedCityReset = true,
                    ShowCity = false,
                    Country = null,
                    Cities = null
                };
            }

            var servers = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(serverGroup, country.Country.CountryID);
            var countrySettings = new CountrySettings();

            // The city list is shown only when the country has more than one city in this group.
            // With one city or none, ShowCity is false and Cities keeps its default. Example:
            // three cities become three CityGroupListEntry items sorted by CityName.
            if (servers is not null && servers.Length > 1)
            {
                countrySettings.ShowCity = true;
                countrySettings.Cities = servers
                    .OrderBy(x => x.CityName)
                    .Select(c => new CityGroupListEntry(c))
                    .ToList();
            }
            else
            {
                countrySettings.ShowCity = false;
            }
            countrySettings.SelectedCityReset = false;
            // IsPinnedItemCityIpSelected is not set on this path, so it keeps the CountrySettings
            // default.
            countrySettings.IsPinnedItemCountrySelected = false;
            countrySettings.Country = country;

            return countrySettings;
        }

        public async Task<CityList[]> GetCityForCountryAndServerGroup(int countryID, ServerGroup serverGroup)
        {
            var citiesInGroupInCountry = await _serverStore.GetCityForCategoryByServerGroupAndCountryID(serverGroup, countryID);
            return citiesInGroupInCountry;
        }

        /// <summary>
        /// Returns null early only when the saved group is not Dedicated and no specific server ID
        /// is saved. In every other case it looks up the entry whose ServerID equals the saved ID,
        /// and FirstOrDefault gives null when none matches.
        /// </summary>
        public DedicatedIpServerListEntry GetDedicatedIpServer(IEnumerable<DedicatedIpServerListEntry> dedicatedIpServers)
        {
            var query = GetAutoConnectQuery();
            if (query.ServerGroup != ServerGroup.Dedicated && query.SpecificServerID is null)
            {
                return null;
            }

            return dedicatedIpServers.FirstOrDefault(x => x.ServerDedicatedIpList.ServerID == query.SpecificServerID);
        }

        /// <summary>
        /// A null saved city and a null list both give null. Otherwise the result is the entry
        /// whose CityId matches, or null.
        /// </summary>
        public CityGroupListEntry GetSettingsCity(IEnumerable<CityGroupListEntry> cities)
        {
            var query = GetAutoConnectQuery();
            if (query.CityId is null)
            {
                return null;
            }

            if (cities is null)
            {
                return null;
            }

            return cities.FirstOrDefault(x => x.CityList.CityId == query.CityId);
        }

        /// <summary>
        /// A null result from the store is passed on as null, and any other result is returned
        /// unchanged.
        /// </summary>
        public async Task<DedicatedIpList[]> GetDedicatedIpGroups()
        {
            var dedicatedIPGroups = await _serverStore.GetDedicatedIpServers();
            if (dedicatedIPGroups is null)
            {
                return null;
            }

            return dedicatedIPGroups;
        }

        /// <summary>
        /// Returns true without a dialog unless Threat Protection is On and the new protocol is
        /// TCP. In that case the user is asked to stop Threat Protection. Declining refreshes the
        /// UI protocol display and returns false, so the caller keeps the old protocol. Confirming
        /// sends the click analytics event, stops Threat Protection and returns true.
        /// </summary>
        public async Task<bool> ResolveThreatProtectionCompatability(ConnectionProtocol newSelectedProtocol)
        {
            if (_threatProtectionInitiator.FeatureState != ThreatProtectionState.On
                || newSelectedProtocol != ConnectionProtocol.TCP)
            {
                return true;
            }
            _tpAnalytics.TabOrScreenShowed(string.Empty, "threat_protection_on_open_vpn_tcp_toggle");
            if (!await StopThreatProtectionConfirmed())
            {
                SendAutoConnectionProtocolChangedMessage();
                return false;
            }

            _tpAnalytics.ButtonClicked("threat_protection_on_open_vpn_tcp_toggle", "threat_protection_on_open_vpn_tcp_toggle");
            _threatProtectionInitiator.Stop(true);
            return true;
        }

        /// <summary>
        /// Selecting the current protocol does nothing. If the new protocol conflicts with the
        /// saved auto-connect target, the conflict dialog runs and the method returns.
        /// newSelectedProtocol is not applied in either branch: confirming leaves ValsaLia, and
        /// declining keeps the current protocol with auto-connect off. Otherwise Threat Protection
        /// and then Meshnet are resolved, and any refusal returns before the protocol is saved.
        /// </summary>
        public async Task HandleProtocolChange(ConnectionProtocol newSelectedProtocol)
        {
            if(GetSettingsConnectionProtocol() == newSelectedProtocol)
            {
                return;
            }

            if (HavingMismatchInSettings(newSelectedProtocol))
            {
                await PromptUserChangeProtocolOrTurnOffAutoConnect();
                return;
            }

            // This flag is computed before any dialog. Meshnet only has to be stopped for
            // protocols other than ValsaLia and MeshnetUdp.
            var meshnetNeedsToBeDisabled =
                _settings.Get().IsMeshnetEnabled
                && newSelectedProtocol != ConnectionProtocol.ValsaLia
                && newSelectedProtocol != ConnectionProtocol.MeshnetUdp;

            if (!await ResolveThreatProtectionCompatability(newSelectedProtocol))
            {
                return;
            }

            if (meshnetNeedsToBeDisabled && !await PromptUserDisableMeshnet())
            {
                return;
            }

            // Reached only after every dialog has agreed. The change event carries the protocol's
            // analytics description.
            _protocolSetter.SetConnectionProtocol(newSelectedProtocol);

            _eventFacade.Publish(new AutoConnectSettingsChanged(
                "378shws637", newSelectedProtocol.GetAnalyticsDescription())).SafeIgnore();
        }

        /// <summary>
        /// reconnect is true for any VPN state other than Disconnected, and it selects the dialog
        /// wording. It is also passed to the shown, cancel and confirm events, so each records
        /// whether a connection was active.
        /// </summary>
        private async Task<bool> PromptUserDisableMeshnet()
        {
            var connectionState = await _vpnConnection.State();
            var reconnect = connectionState.State != VpnConnectionState.Disconnected;
            _eventFacade.Publish(new MeshnetChangeProtocolWhileMeshOnShown(reconnect)).SafeIgnore();
            if (!await DisableMeshnetOnProtocolChangeConfirmed(reconnect))
            {
                _eventFacade.Publish(new MeshnetChangeProtocolWhileMeshOnCancelClicked(reconnect)).SafeIgnore();
                SendAutoConnectionProtocolChangedMessage();
                return false;
            }

            _eventFacade.Publish(new MeshnetChangeProtocolWhileMeshOnConfirmClicked(reconnect)).SafeIgnore();
            // Meshnet is stopped here, before the caller saves the new protocol.
            _meshnetStateController.Stop(true);
            return true;
        }

        private async Task<bool> PromptUserChangeProtocolOrTurnOffAutoConnect()
        {
            // Confirming switches the protocol to ValsaLia and keeps auto-connect. Declining
            // keeps the protocol and turns auto-connect off. Either way the UI is told to refresh
            // its protocol display.
            if (await ChangeProtocolOrTurnOffAutoConnectConfirmed())
            {
                _protocolSetter.SetConnectionProtocol(ConnectionProtocol.ValsaLia);
                SendAutoConnectionProtocolChangedMessage();
                return true;
            }

            SendAutoConnectionProtocolChangedMessage();
            await TurnOffAutoConnectType();
            return false;
        }

        /// <summary>
        /// Saving Off through SetMultipleAutoConnectType skips the protocol check.
        /// AutoConnectSettingsChangedMessage is then posted to the UI thread without being awaited.
        /// </summary>
        private async Task TurnOffAutoConnectType()
        {
            var previousTypes = GetCurrentAutoConnectTypes();
            await SetMultipleAutoConnectType(previousTypes, new[] { AutoConnectType.Off });
            _eventFacade.PublishOnUIThreadAsync(new AutoConnectSettingsChangedMessage());
        }

        /// <summary>
        /// A fastest-server target never conflicts. Otherwise the only conflict is MeshnetUdp with
        /// a saved group of Dedicated or TOR. Example: fastest is false, the group is TOR and the
        /// protocol is MeshnetUdp, which gives true. The same protocol with any other group gives
        /// false.
        /// </summary>
        private bool HavingMismatchInSettings(ConnectionProtocol connectionProtocol)
        {
            if (GetAutoConnectFastest())
            {
                return false;
            }

            var groupInSettings = GetAutoConnectQuery().ServerGroup;
            return connectionProtocol == ConnectionProtocol.MeshnetUdp &&
                   (groupInSettings == ServerGroup.Dedicated || groupInSettings == ServerGroup.TOR);
        }

        /// <summary>
        /// The publish is not awaited here, and callers invoke this method without awaiting it
        /// either.
        /// </summary>
        private async Task SendAutoConnectionProtocolChangedMessage()
        {
            _eventFacade.PublishOnUIThreadAsync(new AutoConnectProtocolChangedMessage());
        }

        /// <summary>
        /// A null dialog result counts as not confirmed, the same as pressing Cancel.
        /// </summary>
        private async Task<bool> StopThreatProtectionConfirmed()
        {
            return await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.ThreatProtectionDisableDialogTitle.GetValue(),
                TranslationKeys.ThreatProtectionDisableDialogBodyWhileAutoConnect.GetValue(),
                TranslationKeys.ThreatProtectionDisableDialogConfirmationButton.GetValue(),
                TranslationKeys.Cancel.GetValue(),
                true) ?? false;
        }

        /// <summary>
        /// reconnect selects the reconnect variants of both the body text and the accept button.
        /// </summary>
        private async Task<bool> DisableMeshnetOnProtocolChangeConfirmed(bool reconnect)
        {
            return await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.MeshnetChangeProtocolWhileMeshDialogTitle.GetValue(),
                reconnect ? TranslationKeys.MeshnetChangeProtocolReconnectMessageBoxBodyNew.GetValue() : TranslationKeys.MeshnetChangeProtocolMessageBoxBodyNew.GetValue(),
                    reconnect ? TranslationKeys.MeshnetChangeProtocolReconnectMessageBoxAcceptButton.GetValue() : TranslationKeys.MeshnetChangeProtocolMessageBoxAcceptButton.GetValue(),
                TranslationKeys.Cancel.GetValue(),
                true,
                false);
        }

        /// <summary>
        /// The confirm button is labelled with the ValsaLia protocol name, which matches the
        /// protocol that is set when it is pressed.
        /// </summary>
        private async Task<bool> ChangeProtocolOrTurnOffAutoConnectConfirmed()
        {
            return await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.AutoConnectWrongProtocolPopUpTitle.GetValue(),
                TranslationKeys.AutoConnectWrongProtocolPopUpBody.GetValue(),
                    TranslationKeys.ValsaLia.GetValue(),
                TranslationKeys.Cancel.GetValue(),
                false,
                false);
        }

        /// <summary>
        /// Turns auto-connect off only when the current types do not already contain Off. A request
        /// that arrives while auto-connect is already off changes nothing and publishes nothing.
        /// </summary>
        public async Task Handle(AutoConnectTurnOffRequested requested, CancellationToken cancellationToken)
        {
            var currentAutoConnectType = GetCurrentAutoConnectTypes();
            var isAutoConnectTurnedOff = !currentAutoConnectType.Contains(AutoConnectType.Off);

            if (isAutoConnectTurnedOff)
            {
                await TurnOffAutoConnectType();
            }
        }
    }
}
