/*
 * Backs the auto-connect settings screen: which networks trigger auto-connect, whether the server
 * is picked automatically (fastest) or by group, country, city or dedicated IP, and which VPN
 * protocol is used. The view model stores almost nothing itself; the selected-item getters ask
 * IAutoConnectSettingManager each time and, as a side effect, refresh the pinned-entry flags the
 * view binds to. Activation builds the lists through UpdateLists before anything reads
 * SelectedGroup. Picking a group reloads countries, picking a country fills cities, and picking a
 * pinned entry falls back to fastest within the current scope. Network-type toggles compute an old
 * and a new type set for the manager, then SetAutoConnectionValues re-derives the check flags and
 * summary text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using AutoConnectGroupItem = LorbeRel.Application.Core.ViewModels.Settings.AutoConnect.AutoConnectGroupItem;
using CollectionExtensions = LorbeRel.Shared.CollectionExtensions;

namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    /// <summary>
    /// Handling EnableAutoConnectMessage lets another part of the app switch on insecure-network
    /// auto-connect while this screen exists.
    /// </summary>
    public class AutoConnectSettingNewViewModel :
        Screen, IHandle<EnableAutoConnectMessage>
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IAutoConnectSettingManager _autoConnectSettingManager;
        private bool _isAutomaticServer;
        private bool _isDedicatedIp;
        private bool _showCity;
        private string _autoConnectText;
        private bool _autoConnectAll;
        private bool _autoConnectOnInsecureWifi;
        private bool _autoConnectOnUntrustedWifi;
        /// <summary>
        /// Cleared on each activation, so the first SetConnectionProtocol call afterwards only sets
        /// this flag and skips the compatibility check and protocol change.
        /// </summary>
        private bool _isNotFirstLoad;
        /// <summary>
        /// String form of AutoConnectTarget.Fastest, used as both a group target and a secondary
        /// selection, and compared with the stored target to decide IsAutomaticServer.
        /// </summary>
        private readonly string _quickConnectTargetName = AutoConnectTarget.Fastest.ToString();
        /// <summary>
        /// The three pin flags are true when the pinned fastest entry of the country list, the
        /// city/IP list or the dedicated IP list is chosen instead of a concrete item.
        /// </summary>
        private bool _isPinnedItemCountrySelected;
        private bool _isPinnedItemCityIpSelected;
        private bool _isPinnedItemDedicatedIpSelected;

        public override string DisplayName { get; set; } = TranslationKeys.AutoConnectNewTitle.GetValue();
        public string Title { get; set; } = TranslationKeys.AutoConnectNewTitle.GetValue();
        /// <summary>
        /// Rebuilt in OnActivateAsync so its text is re-read from the current translations.
        /// </summary>
        public ListEntryBase PinnedFastest { get; set; } = new ListEntryBase { Text = TranslationKeys.Fastest.GetValue(), ShowLeftIcon = true, LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Fastest};
        
        public AutoConnectSettingNewViewModel(
            ITranslationProvider translationProvider,
            IAutoConnectSettingManager autoConnectSettingManager)
        {
            _translationProvider = translationProvider;
            _autoConnectSettingManager = autoConnectSettingManager;
            // Re-raises change notifications for the localized properties so bindings read them
            // again after a language switch.
            _translationProvider.ExecuteOnLanguageChanged(() =>
            {
                NotifyOfPropertyChange(nameof(Title));
                NotifyOfPropertyChange(nameof(DisplayName));
                NotifyOfPropertyChange(nameof(PinnedFastest));
            });
        }

        /// <summary>
        /// Filled in UpdateLists; SelectedGroup calls First on it, which throws if no entry matches
        /// the manager's current group.
        /// </summary>
        public ObservableCollection<ServerGrouptListEntry> Groups { get; set; }
        public ObservableCollection<CountryGroupListEntry> Countries { get; set; }
        public ObservableCollection<CityGrouptListEntry> Cities { get; set; }
        public ObservableCollection<DedicatedIpServerListEntry> DedicatedIpServers { get; set; }
        public ObservableCollection<VpnProtocolListEntry> AvailableConnectionProtocols { get; set; }
        public string AutoConnectText
        {
            get => _autoConnectText;
            set => Set(ref _autoConnectText, value);
        }
        public bool AutoConnectAll
        {
            get => _autoConnectAll;
            set => Set(ref _autoConnectAll, value);
        }
        public bool AutoConnectOnInsecureWifi
        {
            get => _autoConnectOnInsecureWifi;
            set => Set(ref _autoConnectOnInsecureWifi, value);
        }
        public bool AutoConnectOnUntrustedWifi
        {
            get => _autoConnectOnUntrustedWifi;
            set => Set(ref _autoConnectOnUntrustedWifi, value);
        }
        public bool IsAutomaticServer
        {
            get => _isAutomaticServer;
            set => Set(ref _isAutomaticServer, value);
        }
        public bool IsPinnedItemCountrySelected
        {
            get => _isPinnedItemCountrySelected;
            set => Set(ref _isPinnedItemCountrySelected, value);
        }
        public bool IsPinnedItemCityIpSelected
        {
            get => _isPinnedItemCityIpSelected;
            set => Set(ref _isPinnedItemCityIpSelected, value);
        }
        public bool IsPinnedItemDedicatedIpSelected
        {
            get => _isPinnedItemDedicatedIpSelected;
            set => Set(ref _isPinnedItemDedicatedIpSelected, value);
        }
        public bool IsDedicatedIP
        {
            get => _isDedicatedIp;
            set => Set(ref _isDedicatedIp, value);
        }
        public bool ShowCity
        {
            get => _showCity;
            set => Set(ref _showCity, value);
        }
        public ServerGrouptListEntry SelectedGroup
        {
            // Not stored: each read looks up the manager's current group in Groups, so this throws
            // InvalidOperationException when that group is missing from the list.
            get => Groups.First(x => x.ServerGroup == _autoConnectSettingManager.GetCurrentServerGroup());
            set
            {
                var currentGroup = _autoConnectSettingManager.GetCurrentServerGroup();
                // A new group is saved and its data reloaded; reselecting the current group only
                // reloads its countries. Neither task is awaited, so the setter returns before
                // loading ends.
                if (value.ServerGroup != currentGroup)
                {
                    SelectedGroupSetter(value);
                }
                else
                {
                    SetCountries(currentGroup);
                }
            }
        } 
        /// <summary>
        /// The group is saved first because SetCountries, GetDedicatedIP and UpdateGroupItems all
        /// read the current group back from the manager.
        /// </summary>
        public async Task SelectedGroupSetter(ServerGrouptListEntry selectedGroup)
        {
            _autoConnectSettingManager.SetSelectedServerGroup(selectedGroup.ServerGroup);
            await SetCountries(selectedGroup.ServerGroup);
            NotifyOfPropertyChange(nameof(Countries));
            GetDedicatedIP();
            UpdateGroupItems();
            NotifyOfPropertyChange(nameof(SelectedGroupSetter));
        }

        /// <summary>
        /// Replaces Countries with a new collection; stored country, city and pin state are
        /// restored only when the group has countries.
        /// </summary>
        private async Task SetCountries(ServerGroup group)
        {
            var countries = await _autoConnectSettingManager.GetCountriesForGroup(group);
            Countries = new ObservableCollection<CountryGroupListEntry>(countries.Select(c => new CountryGroupListEntry(c)));
            if (countries.Any())
            {
                UpdateCountrySettings();
            }
        }
        /// <summary>
        /// Recomputed on every read through UpdateCountrySettings, which also resets pin flags,
        /// ShowCity and Cities; null when the manager finds no stored country.
        /// </summary>
        public CountryGroupListEntry SelectedCountry
        {
            get
            {
                return UpdateCountrySettings();
            }
            set
            {
                if (value != null)
                {
                    // Blocks on the city lookup. A city list is shown only for more than one city:
                    // with 3 cities ShowCity becomes true and Cities holds 3 entries, while with 1
                    // city the list stays hidden.
                    var cities = value.ServerGroup.GetCities().Result.ToList();
                    if (cities != null && cities.Count > 1)
                    {
                        ShowCity = true;
                        IsPinnedItemCountrySelected = false;
                        Cities = new ObservableCollection<CityGrouptListEntry>(cities.Select(c => new CityGrouptListEntry(c)));
                    }
                    else
                    {
                        ShowCity = false;
                        // The SelectedCity setter returns at once for null, so this makes no
                        // manager call.
                        SelectedCity = null;
                    }
                    // A newly chosen country starts on its pinned city entry, the fastest server
                    // in that country, until a city is picked.
                    IsPinnedItemCityIpSelected = true;

                    // The country name becomes the secondary selection and the country's group id
                    // the target.
                    _autoConnectSettingManager.SetAutoConnectSecondarySelection(value.ServerGroup.Name);
                    _autoConnectSettingManager.ChangeAutoConnectGroupTarget(value.ServerGroup.AutoConnectGroupId);
                    NotifyOfPropertyChange(nameof(SelectedCountry));
                    NotifyOfPropertyChange(nameof(Cities));
                }
                else
                {
                    // Null means the pinned country entry was chosen; only the flag changes here,
                    // and CountryPinnedAutoConnectSelected stores the fallback.
                    IsPinnedItemCountrySelected = true;
                    NotifyOfPropertyChange(nameof(IsPinnedItemCountrySelected));
                }
            }
        }
        /// <summary>
        /// Setting SelectedCountry to null sets only the country pin flag, and SelectedCity = null
        /// does nothing, so both flags are set explicitly below.
        /// </summary>
        public void CountryPinnedAutoConnectSelected()
        {
            SelectedCountry = null;
            SelectedCity = null;
            ShowCity = false;
            IsPinnedItemCityIpSelected = IsPinnedItemCountrySelected = true;
            // Storing the Fastest name as secondary selection and the group as target makes the
            // country and city fall back to fastest within the chosen group.
            _autoConnectSettingManager.SetAutoConnectSecondarySelection(_quickConnectTargetName);
            _autoConnectSettingManager.ChangeAutoConnectGroupTarget(SelectedGroup.ServerGroup.ToString());
        }
        /// <summary>
        /// Keeps the country as target with fastest as the secondary selection. The flag is set
        /// last because reading SelectedCountry reloads the flags from the manager through
        /// UpdateCountrySettings.
        /// </summary>
        public void CityPinnedAutoConnectSelected()
        {
            SelectedCity = null;
            _autoConnectSettingManager.SetAutoConnectSecondarySelection(_quickConnectTargetName);
            if (SelectedCountry != null)
            {
                _autoConnectSettingManager.ChangeAutoConnectGroupTarget(SelectedCountry.ServerGroup.AutoConnectGroupId);
            }
            IsPinnedItemCityIpSelected = true;
        }
        /// <summary>
        /// Only the secondary selection falls back to fastest; the stored target is left as it is.
        /// </summary>
        public void DedicatedIPPinnedAutoConnectSelected()
        {
            SelectedDedicatedIp = null;
            IsPinnedItemDedicatedIpSelected = true;
            _autoConnectSettingManager.SetAutoConnectSecondarySelection(_quickConnectTargetName);
        }
        /// <summary>
        /// The getter asks the manager and updates the city pin flag to match; null input is
        /// ignored by the setter.
        /// </summary>
        public CityGrouptListEntry SelectedCity
        {
            get => GetSettingsCity();
            set
            {
                if (value == null)
                {
                    return;
                }
                // A city targets its AutoConnectGroupItemId, whereas a country targets its
                // AutoConnectGroupId.
                _autoConnectSettingManager.ChangeAutoConnectGroupTarget(value.ServerGroup.AutoConnectGroupItemId);
                IsPinnedItemCityIpSelected = false;
                NotifyOfPropertyChange(nameof(SelectedCity));
            }
        }
        /// <summary>
        /// Reading goes through GetDedicatedIP, which also refreshes the dedicated IP pin flag.
        /// </summary>
        public DedicatedIpServerListEntry SelectedDedicatedIp
        {
            get => GetDedicatedIP();
            set
            {
                if (value != null)
                {
                    _autoConnectSettingManager.SetAutoConnectSecondarySelection(value.ServerGroup.Name);
                    // Only AutoConnectServer entries set a server target; other entries change
                    // just the secondary selection.
                    if(value.ServerGroup is AutoConnectServer server)
                    {
                        _autoConnectSettingManager.ChangeAutoConnectServerTarget(server.ServerId);
                    }
                    NotifyOfPropertyChange(nameof(SelectedDedicatedIp));
                    return;
                }
                // A null selection sets the city/IP pin flag, not the dedicated IP one.
                IsPinnedItemCityIpSelected = true;
            }
        }
        public VpnProtocolListEntry SelectedConnectionProtocol
        {
            // Reads the stored protocol from the manager; First throws if that protocol has no
            // entry in AvailableConnectionProtocols.
            get => AvailableConnectionProtocols.First(c =>
                c.ConnectionProtocol == _autoConnectSettingManager.GetSettingsConnectionProtocol());
            // SetConnectionProtocol is async void, so the setter returns before the compatibility
            // check finishes.
            set => SetConnectionProtocol(value.ConnectionProtocol);
        }

        /// <summary>
        /// Automatic targets the fastest server; Manual targets the current group by its enum name.
        /// Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        public void ToggleServerSelection(AutoConnectSettingsType value)
        {
            switch (value)
            {
                case AutoConnectSettingsType.Automatic:
                    IsAutomaticServer = true;
                    _autoConnectSettingManager.ChangeAutoConnectGroupTarget(_quickConnectTargetName);
                    break;
                case AutoConnectSettingsType.Manual:
                    IsAutomaticServer = false;
                    _autoConnectSettingManager.ChangeAutoConnectGroupTarget(SelectedGroup.ServerGroup.ToString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// Each network case passes the negation of the current flag: a false flag asks
        /// ChangeListByValue to add that type and a true flag asks it to remove it. The flags and
        /// text are re-derived afterwards.
        /// </summary>
        public void AutoConnectTypeChanged(AutoConnectType autoConnectType)
        {
            switch (autoConnectType)
            {
                case AutoConnectType.UntrustedNetworks:
                    ChangeListByValue(autoConnectType, value: !AutoConnectOnUntrustedWifi);
                    break;
                case AutoConnectType.InsecureNetworks:
                    ChangeListByValue(autoConnectType, value: !AutoConnectOnInsecureWifi);
                    break;
                case AutoConnectType.AllNetworks:
                    AutoConnectTypeChangeAll();
                    break;
            }

            SetAutoConnectionValues();
        }

        /// <summary>
        /// Turns insecure-network auto-connect on and refreshes the flags; all work runs
        /// synchronously, so a completed task is returned.
        /// </summary>
        public Task HandleAsync(EnableAutoConnectMessage message, CancellationToken cancellationToken)
        {
            ChangeListByValue(autoConnectType: AutoConnectType.InsecureNetworks, value: true);
            SetAutoConnectionValues();
            return Task.CompletedTask;
        }

        /// <summary>
        /// UpdateLists must finish before UpdateGroupItems, which reads SelectedGroup and needs
        /// Groups filled.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            _isNotFirstLoad = false;
            PinnedFastest = new ListEntryBase { Text = TranslationKeys.Fastest.GetValue(), ShowLeftIcon = true, LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.Fastest };
            await base.OnActivateAsync(cancellationToken);
            await UpdateLists();
            // IsAutomaticServer is set only to true here; a stored manual target leaves its
            // current value.
            if(_autoConnectSettingManager.GetAutoConnectTarget() == _quickConnectTargetName)
            {
                IsAutomaticServer = true;
            }
            UpdateGroupItems();
        }
        /// <summary>
        /// The dedicated IP group shows the dedicated IP list and hides the city list.
        /// </summary>
        private void UpdateGroupItems()
        {
            if(SelectedGroup.ServerGroup == ServerGroup.DedicatedIp)
            {
                IsDedicatedIP = true;
                ShowCity = false;
            }
            else
            {
                IsDedicatedIP = false;
            }
        }

        /// <summary>
        /// The manager matches its stored country against Countries. On an empty result it returns
        /// null and leaves every flag untouched; Cities is replaced only when the manager supplies
        /// cities.
        /// </summary>
        private CountryGroupListEntry UpdateCountrySettings()
        {
            var countrySettings = _autoConnectSettingManager.GetCountrySettingsForCountry(Countries);

            if (countrySettings.IsEmpty) return null;

            IsPinnedItemCountrySelected = countrySettings.IsPinnedItemCountrySelected;
            IsPinnedItemCityIpSelected = countrySettings.IsPinnedItemCityIpSelected;
            ShowCity = countrySettings.ShowCity;
            if (countrySettings.Cities != null)
            {
                Cities = new ObservableCollection<CityGrouptListEntry>(countrySettings.Cities);
            }
            if (countrySettings.SelectedCityReset)
            {
                SelectedCity = null;
            }

            return countrySettings.Country;
        }

        /// <summary>
        /// A null city from the manager means the pinned city entry is the active choice.
        /// </summary>
        private CityGrouptListEntry GetSettingsCity()
        {
            var settingsCity = _autoConnectSettingManager.GetSettingsCity(Cities);

            if (settingsCity == null)
            {
                IsPinnedItemCityIpSelected = true;
                return null;
            }
            IsPinnedItemCityIpSelected = false;
            return settingsCity;
        }
        /// <summary>
        /// The pin flag is true exactly when the manager finds no stored dedicated IP server in the
        /// current list; SelectedGroupSetter calls this just to refresh that flag.
        /// </summary>
        private DedicatedIpServerListEntry GetDedicatedIP()
        {
            var dedicatedIpServer = _autoConnectSettingManager.GetDedicatedIpServer(DedicatedIpServers);
            IsPinnedItemDedicatedIpSelected = dedicatedIpServer == null;
            return dedicatedIpServer;
        }
        /// <summary>Sets the VPN protocol and informs user if protocol is not thread protection protocol.</summary>
        private async void SetConnectionProtocol(ConnectionProtocol newSelectedProtocol)
        {
            // After the first call, the manager must accept the protocol for threat protection. On
            // refusal, re-raising SelectedConnectionProtocol makes the view read the stored
            // protocol again, which reverts the visible choice.
            if (_isNotFirstLoad)
            {
                if(!await _autoConnectSettingManager.ResolveThreatProtectionCompatability(newSelectedProtocol))
                {
                    NotifyOfPropertyChange(nameof(SelectedConnectionProtocol));
                    return;
                }
                // The getter still returns the stored protocol here, so the manager gets both the
                // new and the previous protocol; the dedicated IP list is reloaded afterwards.
                await _autoConnectSettingManager.HandeProtocolChange(newSelectedProtocol, SelectedConnectionProtocol.ConnectionProtocol);
                await UpdateDedicatedIpServers();
            }
            else
            {
                _isNotFirstLoad = true;
            }
            // Runs on the first call as well, so the initial protocol binding also syncs the
            // automatic flag.
            if (_autoConnectSettingManager.GetAutoConnectTarget() == _quickConnectTargetName)
            {
                IsAutomaticServer = true;
            }
        }

        /// <summary>
        /// Network flags are derived first. Protocols are listed for every enum value in descending
        /// value order. Groups leave out ServerGroup.None, and the country load throws if the
        /// manager's current group is not among them.
        /// </summary>
        private async Task UpdateLists()
        {
            SetAutoConnectionValues();
            AvailableConnectionProtocols =
                new ObservableCollection<VpnProtocolListEntry>(CollectionExtensions
                    .GetEnumValues<ConnectionProtocol>()
                    .Select(c => new VpnProtocolListEntry(c)).OrderByDescending(c => c.ConnectionProtocol));
            Groups = new ObservableCollection<ServerGrouptListEntry>(_autoConnectSettingManager.GetAvailableServerGroups()
                .Where(x => x != ServerGroup.None).Select(c => new ServerGrouptListEntry(c)));
            var countries = await _autoConnectSettingManager.GetCountriesForGroup(Groups.First(x => x.ServerGroup == _autoConnectSettingManager.GetCurrentServerGroup()).ServerGroup);
            Countries = new ObservableCollection<CountryGroupListEntry>(countries.Select(c => new CountryGroupListEntry(c)));
            await UpdateDedicatedIpServers();
        }

        /// <summary>
        /// All flags and the text are cleared first, then derived in order of precedence. If
        /// AllNetworks is present, only the always-on text is shown and every flag stays false.
        /// Otherwise a full set, judged by AreAllAutoConnectTypesSelecteted, sets all three flags.
        /// Otherwise untrusted and then insecure text are appended. The work is synchronous and the
        /// task is always complete.
        /// </summary>
        private Task SetAutoConnectionValues()
        {
            var autoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes();

            AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectAll = false;
            AutoConnectText = string.Empty;

            if (autoConnectTypes.Contains(AutoConnectType.AllNetworks))
            {
                AutoConnectText = TranslationKeys.AutoConnectOptionAlwaysSelected.GetValue();
                return Task.CompletedTask;
            }

            if (AreAllAutoConnectTypesSelecteted(autoConnectTypes))
            {
                AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectAll = true;
                AutoConnectText = TranslationKeys.AutoConnectOptionAllNetworksSelected.GetValue();
                return Task.CompletedTask;
            }

            if (autoConnectTypes.Contains(AutoConnectType.UntrustedNetworks))
            {
                AutoConnectText = AddStringForAutoConnect(AutoConnectText, TranslationKeys.AutoConnectOptionNewUntrustedWifi.GetValue());
                AutoConnectOnUntrustedWifi = true;
            }

            if (autoConnectTypes.Contains(AutoConnectType.InsecureNetworks))
            {
                AutoConnectText = AddStringForAutoConnect(AutoConnectText, TranslationKeys.AutoConnectOptionNewInsecureWifi.GetValue());
                AutoConnectOnInsecureWifi = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only the length is compared: with N enum names, any array of N−1 entries counts as all
        /// selected.
        /// </summary>
        private bool AreAllAutoConnectTypesSelecteted(AutoConnectType[] autoConnectTypes)
        {
            return autoConnectTypes.Length == Enum.GetNames(typeof(AutoConnectType)).Length - 1;
        }

        /// <summary>
        /// Appends with no separator; a null or empty oldText yields addString alone.
        /// </summary>
        private string AddStringForAutoConnect(string oldText, string addString)
        {
            if (!string.IsNullOrEmpty(oldText))
            {
                return oldText + addString;
            }

            return addString;
        }

        /// <summary>
        /// A null result from the manager clears the list; the notification is raised explicitly
        /// because the property setter raises none.
        /// </summary>
        private async Task UpdateDedicatedIpServers()
        {
            var dedicatedIpGroups = await _autoConnectSettingManager.GetDedicatedIpGroups();
            if (dedicatedIpGroups != null)
            {
                DedicatedIpServers = new ObservableCollection<DedicatedIpServerListEntry>(
                    dedicatedIpGroups.Select(c => new DedicatedIpServerListEntry(c)));
            }
            else
            {
                DedicatedIpServers = null;
            }
            NotifyOfPropertyChange(nameof(DedicatedIpServers));
        }

        /// <summary>
        /// Reads the stored types and hands the manager both the old set and the computed new set.
        /// When adding, a stored AllNetworks is replaced by the single requested type, and a type
        /// that is already stored causes no call. Example: stored [UntrustedNetworks], adding
        /// InsecureNetworks gives [UntrustedNetworks, InsecureNetworks].
        /// </summary>
        private void ChangeListByValue(AutoConnectType autoConnectType, bool value)
        {
            var autoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes().ToList();

            if (value)
            {
                if (autoConnectTypes.Contains(AutoConnectType.AllNetworks))
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes.ToArray(), new[] { autoConnectType });
                }
                else if (!autoConnectTypes.Contains(autoConnectType) && autoConnectTypes.Any())
                {
                    var autoConnectTypeToSet = autoConnectTypes.ToList();
                    autoConnectTypeToSet.Add(autoConnectType);
                    _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes.ToArray(), autoConnectTypeToSet.ToArray());
                }
                else if (!autoConnectTypes.Contains(autoConnectType))
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes.ToArray(), new[] { autoConnectType });
                }
            }
            else
            {
                var autoConnectTypeToSet = autoConnectTypes;
                if (autoConnectTypes.Contains(autoConnectType))
                {
                    autoConnectTypeToSet.Remove(autoConnectType);
                }
                // When removal leaves nothing, a one-element array holding the enum's default
                // value is passed instead of an empty array.
                if (!autoConnectTypeToSet.Any())
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes.ToArray(), new AutoConnectType[1]);
                }
                else
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes.ToArray(), autoConnectTypeToSet.ToArray());
                }
            }
        }

        /// <summary>
        /// With AutoConnectAll set, the selection is replaced by a one-element array of the enum's
        /// default value. Otherwise, if either network flag is off, every enum value except
        /// AllNetworks is stored. With both flags on and AutoConnectAll off, nothing is stored.
        /// </summary>
        private void AutoConnectTypeChangeAll()
        {
            var autoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes();

            if (AutoConnectAll)
            {
                _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes, new AutoConnectType[1]);
            }
            else if(!AutoConnectOnInsecureWifi || !AutoConnectOnUntrustedWifi)
            {
                var values = Enum.GetValues(typeof(AutoConnectType)).Cast<AutoConnectType>()
                    .ToList().Where(x => x != AutoConnectType.AllNetworks).ToArray();
                _autoConnectSettingManager.SetMultipleAutoConnectType(autoConnectTypes, values);
            }
        }
    }
}
