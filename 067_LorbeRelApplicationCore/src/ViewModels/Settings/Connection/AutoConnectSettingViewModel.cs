/*
 * A Caliburn.Micro screen for the auto-connect settings page that mirrors the auto-connect types
 * stored by the settings manager into per-network flags and a summary text, and turns the user's
 * picks of server group, country, city, dedicated IP server and protocol into new queries saved
 * through that manager. On activation, UpdateLists loads protocols, groups, countries, country and
 * city settings and dedicated IP servers in that order. Assigning a selection property cascades: a
 * group reloads countries, a country reloads cities, and each non-null pick writes a narrower
 * query. The manager is the only shared state. After every toggle or handled message the view
 * model re-reads from the manager rather than trusting its own flags. The country, city and
 * dedicated IP setters and the pinned-item handlers read SelectedGroup.ServerGroup, so
 * SelectedGroup must already hold a value when they run.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;
using LorbeRel.Application.Core.ViewModels.Settings.Models;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    public class AutoConnectSettingViewModel :
        Screen,
        IHandle<EnableAutoConnectMessage>,
        IHandle<AutoConnectSettingsChangedMessage>,
        IHandle<AutoConnectProtocolChangedMessage>
    {
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// All persisted values are read through this manager, and every selection is written back
        /// through it.
        /// </summary>
        private readonly IAutoConnectSettingManager _autoConnectSettingManager;

        private string _autoConnectText;
        private bool _autoConnectAll;
        private bool _autoConnectOnInsecureWifi;
        private bool _autoConnectOnUntrustedWifi;
        private bool _autoConnectOnEthernet;
        private bool _autoConnectOnMobileNetworks;
        private ServerGrouptListEntry _selectedGroup;
        private VpnProtocolListEntry _connectionProtocol;
        private bool _isAutomaticServer;
        private bool _isDedicatedIp;
        private bool _showCity;
        /// <summary>
        /// Each of these three flags is true when its matching selection is null, meaning the
        /// pinned automatic entry is the one shown as chosen.
        /// </summary>
        private bool _isPinnedItemCountrySelected;
        private bool _isPinnedItemCityIpSelected;
        private bool _isPinnedItemDedicatedIpSelected;
        /// <summary>
        /// Assigned in OnActivateAsync to CheckIfContainsWith, so it stays null until the screen is
        /// first activated.
        /// </summary>
        private Func<object, string, bool> _customFilterPredicate;
        private DedicatedIpServerListEntry _selectedDedicatedIp;
        private CityGroupListEntry _selectedCity;
        private CountryGroupListEntry _selectedCountry;
        /// <summary>
        /// Built with the text for the language current at construction, then rebuilt on each
        /// activation.
        /// </summary>
        private ListEntryBase _pinnedFastest = new ListEntryBase
        {
            Text = TranslationKeysExtensions.GetValue(TranslationKeys.GoDark_Connection_Automatic),
            ShowLeftIcon = true,
            LeftIconType = IconTypes.CrossHair
        };
        public BindableCollection<ServerGrouptListEntry> Groups { get; } = new BindableCollection<ServerGrouptListEntry>();

        public BindableCollection<CountryGroupListEntry> Countries { get; } = new BindableCollection<CountryGroupListEntry>();

        public BindableCollection<CityGroupListEntry> Cities { get; } = new BindableCollection<CityGroupListEntry>();

        public BindableCollection<DedicatedIpServerListEntry> DedicatedIpServers { get; } = new BindableCollection<DedicatedIpServerListEntry>();

        public string Title { get; set; } = TranslationKeysExtensions.GetValue(TranslationKeys.AutoConnect);

        public BindableCollection<VpnProtocolListEntry> AvailableConnectionProtocols { get; } =
            new BindableCollection<VpnProtocolListEntry>();

        public AutoConnectSettingViewModel(ITranslationProvider translationProvider, IAutoConnectSettingManager autoConnectSettingManager)
        {
            _translationProvider = translationProvider;
            _autoConnectSettingManager = autoConnectSettingManager;

            // Raises change notifications for these three properties whenever the language
            // changes, so their bindings read them again.
            _translationProvider.ExecuteOnLanguageChanged(() =>
            {
                NotifyOfPropertyChange(nameof(Title));
                NotifyOfPropertyChange(nameof(DisplayName));
                NotifyOfPropertyChange(nameof(PinnedFastest));
            });
        }

        public Func<object, string, bool> CustomFilterPredicate
        {
            get => _customFilterPredicate;
            set => Set(ref _customFilterPredicate, value);
        }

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

        public bool AutoConnectOnEthernet
        {
            get => _autoConnectOnEthernet;
            set => Set(ref _autoConnectOnEthernet, value);
        }

        public bool AutoConnectOnMobileNetworks
        {
            get => _autoConnectOnMobileNetworks;
            set => Set(ref _autoConnectOnMobileNetworks, value);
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
            get => _selectedGroup;
            set
            {
                // A null assignment is ignored, so a binding that clears the selection keeps the
                // previous group.
                if (value != null)
                {
                    Set(ref _selectedGroup, value);
                    // Compares with the group in the manager's stored query. During UpdateLists
                    // the group assigned is the one read from that same query, so nothing is
                    // written there; only a real change by the user saves a new group.
                    if (_autoConnectSettingManager.GetAutoConnectQuery().ServerGroup != value.ServerGroup)
                    {
                        SelectedGroupSetter(value);
                    }

                    SetCountries(value.ServerGroup);
                }
            }
        }

        /// <summary>
        /// Order matters here. A group-only query is written first, then the dedicated IP is picked
        /// again, and a non-null pick replaces that query with a specific-server one. The dedicated
        /// and city flags are updated next, and finally the country list is reloaded.
        /// </summary>
        public async Task SelectedGroupSetter(ServerGrouptListEntry selectedGroup)
        {
            SetAutoConnectQueryServerGroup();
            SelectedDedicatedIp = GetDedicatedIP();
            UpdateGroupItems();
            await SetCountries(selectedGroup.ServerGroup);
        }

        /// <summary>
        /// Countries are sorted by name before replacing the list. When the result is empty the
        /// list is cleared, and the previous country and city selections are left as they were.
        /// </summary>
        private async Task SetCountries(ServerGroup group)
        {
            var countries = await _autoConnectSettingManager.GetCountriesForGroup(group);

            Countries.Update(countries.OrderBy(x => x.CountryName)
                .Select(c => new CountryGroupListEntry(c)));

            if (countries.Any())
            {
                UpdateCountrySettings();
            }
        }

        public CountryGroupListEntry SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                // Stored before UpdateCity starts, because UpdateCity reads SelectedCountry for
                // the country ID.
                Set(ref _selectedCountry, value);

                if (value != null)
                {
                    UpdateCity();
                    _autoConnectSettingManager.SetAutoConnectQuery(
                        new VpnServerQueryBuilder().OfServerGroup(SelectedGroup.ServerGroup)
                            .InCountry(value.Country.CountryID).Build());
                    IsPinnedItemCountrySelected = false;
                }
                else
                {
                    // A null country writes no query here; CountryPinnedAutoConnectSelected writes
                    // the group-only query itself.
                    IsPinnedItemCountrySelected = true;
                }
            }
        }

        /// <summary>
        /// Choosing the pinned country entry widens the stored query to the whole group. Clearing
        /// country and city also sets both pinned flags through their setters.
        /// </summary>
        public void CountryPinnedAutoConnectSelected()
        {
            SelectedCountry = null;
            SelectedCity = null;
            ShowCity = false;
            SetAutoConnectQueryServerGroup();
        }

        /// <summary>
        /// Choosing the pinned city entry narrows the query back to the selected country, or to the
        /// group alone when no country is selected.
        /// </summary>
        public void CityPinnedAutoConnectSelected()
        {
            SelectedCity = null;
            if (SelectedCountry != null)
            {
                _autoConnectSettingManager.SetAutoConnectQuery(
                    new VpnServerQueryBuilder()
                        .OfServerGroup(SelectedGroup.ServerGroup)
                        .InCountry(SelectedCountry.Country.CountryID)
                        .Build());
            }
            else
            {
                SetAutoConnectQueryServerGroup();
            }
        }

        /// <summary>
        /// Clearing the dedicated IP sets its pinned flag and falls back to a group-only query.
        /// </summary>
        public void DedicatedIPPinnedAutoConnectSelected()
        {
            SelectedDedicatedIp = null;
            SetAutoConnectQueryServerGroup();
        }

        public ListEntryBase PinnedFastest
        {
            get => _pinnedFastest;
            set => Set(ref _pinnedFastest, value);
        }

        public CityGroupListEntry SelectedCity
        {
            get => _selectedCity;
            set
            {
                // A city query is written only when a country is also selected, because the query
                // needs both the country ID and the city ID.
                if (value != null)
                {
                    IsPinnedItemCityIpSelected = false;
                    if (SelectedCountry != null)
                    {
                        _autoConnectSettingManager.SetAutoConnectQuery(
                            new VpnServerQueryBuilder()
                                .OfServerGroup(SelectedGroup.ServerGroup)
                                .InCountry(SelectedCountry.Country.CountryID)
                                .InCity(value.CityList.CityId)
                                .Build());
                    }
                }
                else
                {
                    IsPinnedItemCityIpSelected = true;
                }

                // The field is stored after the pinned flag and the query are updated, so
                // SelectedCity's own notification is raised last.
                Set(ref _selectedCity, value);
            }
        }

        public DedicatedIpServerListEntry SelectedDedicatedIp
        {
            get => _selectedDedicatedIp;
            set
            {
                Set(ref _selectedDedicatedIp, value);

                if (value != null)
                {
                    // A dedicated IP pick targets one server by ServerID inside the selected
                    // group, with no country or city part.
                    _autoConnectSettingManager.SetAutoConnectQuery(
                        new VpnServerQueryBuilder()
                            .OfServerGroup(SelectedGroup.ServerGroup)
                            .InSpecificServer(value.ServerDedicatedIpList.ServerID).Build());
                    IsPinnedItemDedicatedIpSelected = false;
                }
                else
                {
                    IsPinnedItemDedicatedIpSelected = true;
                }
            }
        }

        public VpnProtocolListEntry SelectedConnectionProtocol
        {
            get => _connectionProtocol;
            set
            {
                // A non-null protocol is handed to the manager before the field is stored. A null
                // value writes nothing but still clears the selection.
                if (value != null)
                {
                    SetConnectionProtocol(value.ConnectionProtocol);
                }

                Set(ref _connectionProtocol, value);
            }
        }

        /// <summary>
        /// Keeps the view flag and the persisted fastest setting in step. Any value other than the
        /// two server-selection modes throws ArgumentOutOfRangeException.
        /// </summary>
        public void ToggleServerSelection(AutoConnectSettingsType value)
        {
            switch (value)
            {
                case AutoConnectSettingsType.AutomaticServerSelection:
                    IsAutomaticServer = true;
                    _autoConnectSettingManager.SetAutoConnectFastest(true);
                    break;
                case AutoConnectSettingsType.ManualServerSelection:
                    IsAutomaticServer = false;
                    _autoConnectSettingManager.SetAutoConnectFastest(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// Each case toggles by passing the negation of the current flag: a true flag removes the
        /// type, and a false one adds it. For example, with AutoConnectOnUntrustedWifi false, both
        /// untrusted and insecure Wi-Fi are added. Each ChangeListByValue call reads the stored
        /// types again. Values not listed only refresh the flags.
        /// </summary>
        public void AutoConnectTypeChanged(AutoConnectType autoConnectType)
        {
            switch (autoConnectType)
            {
                case AutoConnectType.DisableAutoConnect:
                    AutoConnectTypeChangeAll();
                    break;
                case AutoConnectType.OnInsecureWiFi:
                    ChangeListByValue(autoConnectType, !AutoConnectOnInsecureWifi);
                    break;
                case AutoConnectType.OnUntrustedWiFi:
                    ChangeListByValue(autoConnectType, !AutoConnectOnUntrustedWifi);
                    ChangeListByValue(AutoConnectType.OnInsecureWiFi, !AutoConnectOnUntrustedWifi);
                    break;
                case AutoConnectType.OnEthernet:
                    ChangeListByValue(autoConnectType, !AutoConnectOnEthernet);
                    break;
                case AutoConnectType.OnMobileNetworks:
                    ChangeListByValue(autoConnectType, !AutoConnectOnMobileNetworks);
                    break;
            }

            // Flags and text are rebuilt from the manager instead of being flipped locally.
            SetAutoConnectionValues();
        }

        /// <summary>
        /// Turns on both Wi-Fi types, which also removes a stored disable entry, then refreshes the
        /// flags.
        /// </summary>
        public async Task HandleAsync(EnableAutoConnectMessage message, CancellationToken cancellationToken)
        {
            ChangeListByValue(AutoConnectType.OnInsecureWiFi, true);
            ChangeListByValue(AutoConnectType.OnUntrustedWiFi, true);
            SetAutoConnectionValues();
            await Task.CompletedTask;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Rebuilt so that the pinned entry carries the text for the language current at
            // activation.
            PinnedFastest = new ListEntryBase
            {
                Text = TranslationKeysExtensions.GetValue(TranslationKeys.GoDark_Connection_Automatic),
                ShowLeftIcon = true,
                LeftIconType = IconTypes.CrossHair
            };
            CustomFilterPredicate = CheckIfContainsWith;
            await base.OnActivateAsync(cancellationToken);
            // UpdateLists must finish before UpdateGroupItems, because it sets SelectedGroup,
            // which UpdateGroupItems reads.
            await UpdateLists();
            if (_autoConnectSettingManager.GetAutoConnectFastest())
            {
                IsAutomaticServer = true;
            }
            else
            {
                IsAutomaticServer = false;
            }

            UpdateGroupItems();
        }

        /// <summary>
        /// The dedicated group hides the city list. Other groups only clear IsDedicatedIP and leave
        /// ShowCity to the country and city logic.
        /// </summary>
        private void UpdateGroupItems()
        {
            if (SelectedGroup.ServerGroup == ServerGroup.Dedicated)
            {
                IsDedicatedIP = true;
                ShowCity = false;
                return;
            }

            IsDedicatedIP = false;
        }

        private async Task UpdateCountrySettings()
        {
            // The manager derives these settings from the current Countries list and group. An
            // empty result leaves every selection untouched.
            var countrySettings = await _autoConnectSettingManager.GetCountrySettingsForCountry(Countries, SelectedGroup.ServerGroup);
            if (countrySettings.IsEmpty)
            {
                return;
            }

            ShowCity = countrySettings.ShowCity;

            if (countrySettings.Cities != null)
            {
                // The city list is replaced before any city is assigned, so GetSettingsCity
                // searches the new list.
                Cities.Update(countrySettings.Cities.OrderBy(x => x.CityList.CityName));
            }
            if (countrySettings.SelectedCityReset)
            {
                SelectedCity = null;
            }

            // Assigning the country starts UpdateCity and writes a country query. The stored city
            // assigned next, if any, narrows that query to the city.
            SelectedCountry = countrySettings.Country;
            SelectedCity = GetSettingsCity();
        }
        
        private CityGroupListEntry GetSettingsCity()
        {
            // Returns the manager's pick from the current Cities list. A null result marks the
            // pinned city entry as selected.
            var settingsCity = _autoConnectSettingManager.GetSettingsCity(Cities);
            return settingsCity ?? null;
        }

        private async Task UpdateCity()
        {
            var cities = await _autoConnectSettingManager.GetCityForCountryAndServerGroup(SelectedCountry.Country.CountryID, SelectedGroup.ServerGroup);

            // The city picker is shown only when the country has more than one city. With one
            // city, none, or a null array, it is hidden and the selection cleared; for example, a
            // country with a single city gets ShowCity false and SelectedCity null.
            if (cities is { Length: > 1 })
            {
                ShowCity = true;
                Cities.Update(cities.OrderBy(x => x.CityName).Select(c => new CityGroupListEntry(c)));
                SelectedCity = GetSettingsCity();
            }
            else
            {
                ShowCity = false;
                SelectedCity = null;
            }
        }

        private DedicatedIpServerListEntry GetDedicatedIP()
        {
            // Returns the manager's pick from the current DedicatedIpServers list.
            return _autoConnectSettingManager.GetDedicatedIpServer(DedicatedIpServers);
        }

        private async Task SetConnectionProtocol(ConnectionProtocol newSelectedProtocol)
        {
            await _autoConnectSettingManager.HandleProtocolChange(newSelectedProtocol);

            // Read only after the manager has handled the protocol, so IsAutomaticServer reflects
            // whatever the manager stored.
            if (_autoConnectSettingManager.GetAutoConnectFastest())
            {
                IsAutomaticServer = true;
            }
            else
            {
                IsAutomaticServer = false;
            }
        }

        private async Task UpdateLists()
        {
            // Captured before any selection setter runs, so the group chosen below is the stored
            // one even though later setters write new queries.
            var query = _autoConnectSettingManager.GetAutoConnectQuery();
            SetAutoConnectionValues();
            // One entry per ConnectionProtocol value, ordered by descending enum value.
            AvailableConnectionProtocols.Update(CollectionExtensions.GetEnumValues<ConnectionProtocol>()
                .Select(c => new VpnProtocolListEntry(c, _translationProvider)).OrderByDescending(c => c.ConnectionProtocol).ToList());

            SelectedConnectionProtocol = AvailableConnectionProtocols
                      .FirstOrDefault(c => c.ConnectionProtocol == _autoConnectSettingManager.GetSettingsConnectionProtocol());

            Groups.Update(
                _autoConnectSettingManager.GetAvailableServerGroups()
                    .Where(x => x != ServerGroup.Undefined)
                    .Select(c => new ServerGrouptListEntry(c, _translationProvider)));

            // First throws InvalidOperationException when the stored group is not among the
            // available groups, Undefined being excluded.
            SelectedGroup = Groups.First(x => x.ServerGroup == query.ServerGroup);

            var countries = await _autoConnectSettingManager.GetCountriesForGroup(Groups.First(x => x.ServerGroup == query.ServerGroup).ServerGroup);

            Countries.Update(countries
                .OrderBy(x => x.CountryName)
                .Select(c => new CountryGroupListEntry(c)));

            UpdateCountrySettings();
            // Dedicated IP servers load last, and their selection is chosen inside
            // UpdateDedicatedIpServers.
            await UpdateDedicatedIpServers();
        }

        /// <summary>
        /// Resets every flag and the text, then sets them from the stored types. A stored disable
        /// entry wins over all others, and a full set selects everything. Otherwise each present
        /// type sets its flag. Text is added for untrusted Wi-Fi, Ethernet and mobile but not for
        /// insecure Wi-Fi, always in that order and whatever the stored order is. For example,
        /// untrusted Wi-Fi plus mobile gives the Wi-Fi text, a comma and space, then the mobile
        /// text.
        /// </summary>
        private void SetAutoConnectionValues()
        {
            var allAutoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes();
            AutoConnectAll = AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = false;
            AutoConnectText = string.Empty;
            if (allAutoConnectTypes.Contains(AutoConnectType.DisableAutoConnect))
            {
                AutoConnectText = TranslationKeys.GoDark_Connection_AutoConnect_Off.GetValue();
            }
            else if (AreAllAutoConnectTypesSelecteted(allAutoConnectTypes))
            {
                AutoConnectAll = AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = true;
                AutoConnectText = TranslationKeys.GoDark_Connection_Connection_All.GetValue();
            }
            else
            {
                if (allAutoConnectTypes.Contains(AutoConnectType.OnUntrustedWiFi))
                {
                    AutoConnectText = AddStringForAutoConnect(AutoConnectText, TranslationKeys.GoDark_Connection_Connection_Wifi.GetValue());
                    AutoConnectOnUntrustedWifi = true;
                }

                if (allAutoConnectTypes.Contains(AutoConnectType.OnInsecureWiFi))
                {
                    AutoConnectOnInsecureWifi = true;
                }

                if (allAutoConnectTypes.Contains(AutoConnectType.OnEthernet))
                {
                    AutoConnectText = AddStringForAutoConnect(AutoConnectText, TranslationKeys.GoDark_Connection_Connection_Network.GetValue());
                    AutoConnectOnEthernet = true;
                }

                if (allAutoConnectTypes.Contains(AutoConnectType.OnMobileNetworks))
                {
                    AutoConnectText = AddStringForAutoConnect(AutoConnectText, TranslationKeys.GoDark_Connection_Connection_Mobile.GetValue());
                    AutoConnectOnMobileNetworks = true;
                }

                // Raised explicitly in this branch only; the other branches assign AutoConnectAll
                // through its setter.
                NotifyOfPropertyChange(nameof(AutoConnectAll));
            }
        }

        /// <summary>
        /// Compares only counts: the array passes when its length equals the enum's member count
        /// minus one. For example, if the enum had only the five members this file names, any four
        /// entries would pass.
        /// </summary>
        private bool AreAllAutoConnectTypesSelecteted(AutoConnectType[] autoConnectTypes)
        {
            return autoConnectTypes.Length == Enum.GetNames(typeof(AutoConnectType)).Length - 1;
        }

        /// <summary>
        /// Joins with a comma and space, and returns addString alone when oldText is null or empty.
        /// </summary>
        private string AddStringForAutoConnect(string oldText, string addString)
        {
            if (!string.IsNullOrEmpty(oldText))
            {
                return oldText + ", " + addString;
            }
            else
            {
                return addString;
            }
        }

        private async Task UpdateDedicatedIpServers()
        {
            var dedicatedIpGroups = await _autoConnectSettingManager.GetDedicatedIpGroups();
            if (dedicatedIpGroups != null)
            {
                // Sorted by ServerNameSplited, then by ServerNumber.
                DedicatedIpServers.Update(dedicatedIpGroups.OrderBy(x => x.ServerNameSplited).ThenBy(x => x.ServerNumber).Select(c => new DedicatedIpServerListEntry(c)));
            }
            else
            {
                DedicatedIpServers.Update(null);
            }
            NotifyOfPropertyChange(nameof(DedicatedIpServers));
            // The dedicated IP is chosen again after the list is replaced, so a non-null pick
            // writes a specific-server query.
            SelectedDedicatedIp = GetDedicatedIP();
        }

        /// <summary>
        /// Both branches pass the old and new type arrays to the manager. Adding when a disable
        /// entry is stored replaces the whole set with the new type. Adding to a non-empty set
        /// appends it, and adding to an empty set writes it alone. A type already present causes no
        /// write. Removing leaves the remaining types. If none remain, a one-element array holding
        /// the enum's default value is written instead of an empty one.
        /// </summary>
        private void ChangeListByValue(AutoConnectType autoConnectType, bool addToArray)
        {
            var allAutoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes().ToList();
            if (addToArray)
            {
                if (allAutoConnectTypes.Contains(AutoConnectType.DisableAutoConnect))
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes.ToArray(), new[] { autoConnectType });
                }
                else if (!allAutoConnectTypes.Contains(autoConnectType) && allAutoConnectTypes.Any())
                {
                    var list = allAutoConnectTypes.ToList();
                    list.Add(autoConnectType);
                    _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes.ToArray(), list.ToArray());
                }
                else if (!allAutoConnectTypes.Contains(autoConnectType))
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes.ToArray(), new[] { autoConnectType });
                }
            }
            else
            {
                var list = allAutoConnectTypes.ToList();
                if (allAutoConnectTypes.Contains(autoConnectType))
                {
                    list.Remove(autoConnectType);
                }
                if (!list.Any())
                {
                    _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes.ToArray(), new AutoConnectType[1]);
                    return;
                }
                _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes.ToArray(), list.ToArray());
            }
        }

        /// <summary>
        /// Acts as an on/off toggle for the whole set. When every type is on, only the disable
        /// entry is stored. When any single flag is off, every member except disable is stored.
        /// When all four flags are on but AutoConnectAll is off, nothing is written.
        /// </summary>
        private void AutoConnectTypeChangeAll()
        {
            var allAutoConnectTypes = _autoConnectSettingManager.GetCurrentAutoConnectTypes();
            if (AutoConnectAll)
            {
                _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes, new[] { AutoConnectType.DisableAutoConnect });
            }
            else
            {
                if (!AutoConnectOnInsecureWifi || !AutoConnectOnUntrustedWifi || !AutoConnectOnEthernet ||
                    !AutoConnectOnMobileNetworks)
                {
                    var autoConnectTypes = Enum.GetValues(typeof(AutoConnectType)).Cast<AutoConnectType>().ToList()
                        .Where(x => x != AutoConnectType.DisableAutoConnect).ToArray();

                    _autoConnectSettingManager.SetMultipleAutoConnectType(allAutoConnectTypes, autoConnectTypes);
                }
            }
        }

        private bool CheckIfContainsWith(object obj, string text)
        {
            // Matches when the item's ToString text contains the search text, ignoring case.
            return obj.ToString().ContainsIgnoringCase(text);
        }

        /// <summary>
        /// Writes a query that carries only the selected group, with no country, city or server
        /// part.
        /// </summary>
        private void SetAutoConnectQueryServerGroup()
        {
            _autoConnectSettingManager.SetAutoConnectQuery(
                new VpnServerQueryBuilder()
                    .OfServerGroup(SelectedGroup.ServerGroup)
                    .Build());
        }

        public Task HandleAsync(AutoConnectProtocolChangedMessage message, CancellationToken cancellationToken)
        {
            // Assigning through the setter also passes the stored protocol back to
            // HandleProtocolChange and re-reads the fastest flag.
            SelectedConnectionProtocol = AvailableConnectionProtocols
                      .FirstOrDefault(c => c.ConnectionProtocol == _autoConnectSettingManager.GetSettingsConnectionProtocol());
            return Task.CompletedTask;
        }

        public Task HandleAsync(AutoConnectSettingsChangedMessage message, CancellationToken cancellationToken)
        {
            // Setting every flag to true and then to false makes each Set call see a changed value
            // and raise a notification, whatever the flags held before. SetAutoConnectionValues
            // then assigns the stored values.
            AutoConnectAll = AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = true;
            AutoConnectAll = AutoConnectOnInsecureWifi = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = false;
            SetAutoConnectionValues();
            return Task.CompletedTask;
        }
    }
}
