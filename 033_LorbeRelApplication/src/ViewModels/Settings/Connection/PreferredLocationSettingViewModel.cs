/*
 * View model for the preferred-location setting. It lets the user choose automatic (fastest) or
 * manual server selection and, for manual, a server group plus a country, city, dedicated IP or
 * dedicated server. Its lists are built lazily through EnsureListsBuilt the first time the bar is
 * expanded, and again after being marked stale by deactivation, a language change or a failed
 * build. Each selection handler writes the choice through IPreferredLocationPersistedSettings,
 * refreshes the analytics context and publishes PreferredLocationSettingsChanged. Incoming
 * PreferredLocationQueryChanged notifications reload the groups, countries and cities from the
 * persisted query, so the view follows changes made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Application.ViewModels.Settings.VpnConnection;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using MelranexUiIcons = Melranex.UI.Controls.Controls.Icons.IconTypes;
using UiLocalizationExtensions = LorbeRel.Application.Localization.Extensions.TranslationExtensions;
using ConnectionFeatureConfig = LorbeRel.Service.Contracts.Models.Settings.ConnectionFeatureConfig;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

/// <summary>
/// A Caliburn Screen that also handles auto-connect protocol changes and preferred-location query
/// changes. It unsubscribes its language-change handler in Dispose.
/// </summary>
public sealed class PreferredLocationSettingViewModel : Screen, IAfterNavigation, IDisposable,
    IEventHandler<AutoConnectProtocolChanged>,
    IUiEventHandler<PreferredLocationQueryChanged>
{
    /// <summary>
    /// User journey event names, written through LogUserJourneyEvent when the user picks a group, a
    /// pinned item or a selection mode.
    /// </summary>
    private const string StandardServerGroupSelectedUserJourneyEventName = "StandardServerGroupSelected";
    private const string DoubleServerGroupSelectedUserJourneyEventName = "DoubleServerGroupSelected";
    private const string OnionServerGroupSelectedUserJourneyEventName = "OnionServerGroupSelected";
    private const string DedicatedServerGroupSelectedUserJourneyEventName = "DedicatedServerGroupSelected";
    private const string P2PServerGroupSelectedUserJourneyEventName = "P2PServerGroupSelected";
    private const string ObfuscatedServerGroupSelectedUserJourneyEventName = "ObfuscatedServerGroupSelected";
    private const string CountrySelectedUserJourneyEventName = "CountryPreferredLocationSelected";
    private const string CitySelectedUserJourneyEventName = "CityPreferredLocationSelected";
    private const string DedicatedIPSelectedUserJourneyEventName = "DedicatedIPPreferredLocationSelected";
    private const string AutomaticServerSelectionClickedUserJourneyEventName = "AutomaticServerSelectionClicked";
    private const string ManualServerSelectionClickedUserJourneyEventName = "ManualServerSelectionClicked";

    /// <summary>
    /// Whether the settings bar is open. Lists are loaded only while it is open, and the upsell
    /// banner shows only when it is open.
    /// </summary>
    private bool _barExpanded;

    /// <summary>
    /// The latest list-building task. Null until the first expansion, so OnBarExpandedChanged
    /// treats null as "never built".
    /// </summary>
    private Task? _listsLoad;
    /// <summary>
    /// Set when the built lists may no longer match the data: after deactivation, a language change
    /// or a failed build. The next expansion or language change then rebuilds them.
    /// </summary>
    private bool _listsAreStale;
    private readonly ITranslationProvider _translationProvider;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    private readonly IPreferredLocationQueryHelper _queryHelper;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
    private readonly ICurrentUser _currentUser;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILocationNameSearch _locationNameSearch;
    private readonly IPreferredLocationAnalyticsContextSetter _contextSetter;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<PreferredLocationSettingViewModel> _logger;
    private readonly IBridaLiaAnalytics _analytics;
    private bool _isDedicatedIP;
    private bool _isDedicatedServer;
    private bool _showCity;
    private bool _isAutomaticServer;
    private bool _isPinnedItemCountrySelected;
    private bool _isPinnedItemCitySelected;
    private bool _isPinnedItemDedicatedIpSelected;
    private bool _isPinnedItemDedicatedServerSelected;
    private ServerGrouptListEntry? _selectedGroup;
    private CountryGroupListEntry? _selectedCountry;
    private ListEntryBase? _pinnedFastest;
    private CityGroupListEntry? _selectedCity;
    private DedicatedIpServerListEntry? _selectedDedicatedIp;
    private DedicatedServerListEntry? _selectedDedicatedServer;

    public bool BarExpanded
    {
        get => _barExpanded;
        // The change guard stops a repeated value from re-running OnBarExpandedChanged, which
        // could start another list build.
        set
        {
            if (_barExpanded == value)
            {
                return;
            }

            _barExpanded = value;
            OnBarExpandedChanged();
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// IsCountryVisible is derived from this flag and IsDedicatedServer, so each setter also raises
    /// its change notification.
    /// </summary>
    public bool IsDedicatedIP
    {
        get => _isDedicatedIP;
        set
        {
            if (_isDedicatedIP == value)
            {
                return;
            }

            _isDedicatedIP = value;
            NotifyOfPropertyChange(nameof(IsCountryVisible));
            NotifyOfPropertyChange(nameof(IsDedicatedIP));
        }
    }

    public bool IsDedicatedServer
    {
        get => _isDedicatedServer;
        set
        {
            if (_isDedicatedServer == value)
            {
                return;
            }

            _isDedicatedServer = value;
            NotifyOfPropertyChange(nameof(IsCountryVisible));
            NotifyOfPropertyChange(nameof(IsDedicatedServer));
        }
    }

    public bool ShowCity
    {
        get => _showCity;
        set
        {
            if (_showCity == value)
            {
                return;
            }

            _showCity = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsAutomaticServer
    {
        get => _isAutomaticServer;
        set
        {
            if (_isAutomaticServer == value)
            {
                return;
            }

            _isAutomaticServer = value;
            NotifyOfPropertyChange(nameof(IsAutomaticServer));
        }
    }

    /// <summary>
    /// The four IsPinnedItem flags are true when the matching list has no selection, meaning its
    /// pinned "any" item is the active choice.
    /// </summary>
    public bool IsPinnedItemCountrySelected
    {
        get => _isPinnedItemCountrySelected;
        set
        {
            if (_isPinnedItemCountrySelected == value)
            {
                return;
            }

            _isPinnedItemCountrySelected = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsPinnedItemCitySelected
    {
        get => _isPinnedItemCitySelected;
        set
        {
            if (_isPinnedItemCitySelected == value)
            {
                return;
            }

            _isPinnedItemCitySelected = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsPinnedItemDedicatedIpSelected
    {
        get => _isPinnedItemDedicatedIpSelected;
        set
        {
            if (_isPinnedItemDedicatedIpSelected == value)
            {
                return;
            }

            _isPinnedItemDedicatedIpSelected = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsPinnedItemDedicatedServerSelected
    {
        get => _isPinnedItemDedicatedServerSelected;
        set
        {
            if (_isPinnedItemDedicatedServerSelected == value)
            {
                return;
            }

            _isPinnedItemDedicatedServerSelected = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The country list is hidden whenever one of the dedicated groups is selected.
    /// </summary>
    public bool IsCountryVisible => !IsDedicatedIP && !IsDedicatedServer;

    /// <summary>
    /// Filter the view applies to list entries as the user types. It is set to Matches in the
    /// constructor.
    /// </summary>
    public Func<object?, string?, bool> CustomFilterPredicate { get; }

    public ServerGrouptListEntry? SelectedGroup
    {
        get => _selectedGroup;
        set
        {
            if (Equals(_selectedGroup, value))
            {
                return;
            }

            _selectedGroup = value;
            NotifyOfPropertyChange(nameof(SelectedGroup));
        }
    }

    public CountryGroupListEntry? SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            if (Equals(_selectedCountry, value))
            {
                return;
            }

            _selectedCountry = value;
            NotifyOfPropertyChange(nameof(SelectedCountry));
        }
    }

    /// <summary>
    /// Pinned "fastest server" entry shown above the lists. SetPinnedItemOnGroupChange sets it to
    /// null when a dedicated group with entries is selected.
    /// </summary>
    public ListEntryBase? PinnedFastest
    {
        get => _pinnedFastest;
        set
        {
            if (Equals(_pinnedFastest, value))
            {
                return;
            }

            _pinnedFastest = value;
            NotifyOfPropertyChange(nameof(PinnedFastest));
        }
    }

    public CityGroupListEntry? SelectedCity
    {
        get => _selectedCity;
        set
        {
            if (Equals(_selectedCity, value))
            {
                return;
            }

            _selectedCity = value;
            NotifyOfPropertyChange(nameof(SelectedCity));
        }
    }

    public DedicatedIpServerListEntry? SelectedDedicatedIp
    {
        get => _selectedDedicatedIp;
        set
        {
            if (Equals(_selectedDedicatedIp, value))
            {
                return;
            }

            _selectedDedicatedIp = value;
            NotifyOfPropertyChange(nameof(SelectedDedicatedIp));
        }
    }

    public DedicatedServerListEntry? SelectedDedicatedServer
    {
        get => _selectedDedicatedServer;
        set
        {
            if (Equals(_selectedDedicatedServer, value))
            {
                return;
            }

            _selectedDedicatedServer = value;
            NotifyOfPropertyChange(nameof(SelectedDedicatedServer));
        }
    }

    /// <summary>
    /// Child view model for the dedicated IP upsell banner. NotifyOfBannerVisibilityChange drives
    /// its visibility.
    /// </summary>
    public PreferredLocationDedicatedIpUpsellViewModel PreferredLocationDedicatedIpUpsellViewModel { get; }

    /// <summary>
    /// Backing collections for the view's lists, refreshed in place through Update so that existing
    /// bindings stay attached.
    /// </summary>
    public BindableCollection<ServerGrouptListEntry> Groups { get; } = new();
    public BindableCollection<CountryGroupListEntry> Countries { get; } = new();
    public BindableCollection<CityGroupListEntry> Cities { get; } = new();
    public BindableCollection<DedicatedIpServerListEntry> DedicatedIpServers { get; } = new();

    public BindableCollection<DedicatedServerListEntry> DedicatedServers { get; } = new();

    public PreferredLocationSettingViewModel(
        ITranslationProvider translationProvider,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        IPreferredLocationQueryHelper queryHelper,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IUserDedicatedServerFacade userDedicatedServerFacade,
        ICurrentUser currentUser,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILocationNameSearch locationNameSearch,
        IPreferredLocationAnalyticsContextSetter contextSetter,
        PreferredLocationDedicatedIpUpsellViewModel preferredLocationDedicatedIpUpsellViewModel,
        IEventFacade eventFacade,
        ILogger<PreferredLocationSettingViewModel> logger,
        IBridaLiaAnalytics analytics)
    {
        _translationProvider = translationProvider;
        _preferredLocationSettings = preferredLocationSettings;
        _queryHelper = queryHelper;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _userDedicatedServerFacade = userDedicatedServerFacade;
        _currentUser = currentUser;
        _featureConfig = featureConfig;
        _locationNameSearch = locationNameSearch;
        _contextSetter = contextSetter;
        _eventFacade = eventFacade;
        PreferredLocationDedicatedIpUpsellViewModel = preferredLocationDedicatedIpUpsellViewModel;
        _logger = logger;
        _analytics = analytics;
        // Search-box filtering dispatches to Matches, which checks English names and, when
        // enabled, translated names.
        CustomFilterPredicate = Matches;

        // Registers HandleLanguageChanged so that a new language marks the lists for rebuild.
        // Dispose removes the registration.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Rebuilt on every activation so that the "fastest" text uses the current translation.
        PinnedFastest = new ListEntryBase
        {
            Text = UiLocalizationExtensions.GetEnumValue(TranslationKeys.GeneralFastestServer),
            ShowLeftIcon = true,
            LeftIconType = MelranexUiIcons.Bolt
        };
        // Reads the persisted mode before updating the banner, because banner visibility depends
        // on IsAutomaticServer.
        IsAutomaticServer = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();
        NotifyOfBannerVisibilityChange();
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken ct)
    {
        // Collapsing the bar runs OnBarExpandedChanged, which hides the banner. Marking the lists
        // stale makes the next expansion rebuild them.
        BarExpanded = false;
        _listsAreStale = true;
        return base.OnDeactivateAsync(close, ct);
    }

    /// <summary>
    /// Resyncs the view after the persisted query changes elsewhere. UpdateGroups runs first
    /// because UpdateCountrySettings reads SelectedGroup.
    /// </summary>
    public async Task Handle(PreferredLocationQueryChanged notification, CancellationToken cancellationToken)
    {
        var query = await _preferredLocationSettings.GetPreferredLocationQuery();
        IsAutomaticServer = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();
        // Countries are loaded for the persisted group, and UpdateCountrySettings then restores
        // the city from query.CityId.
        await UpdateGroups(query.ServerGroup);
        await UpdateCountries(query.ServerGroup);
        await UpdateCountrySettings(query);
        SetAnalyticsContext();
    }

    /// <summary>
    /// Only the analytics context and the automatic/manual flag depend on this event. The lists are
    /// left as they are.
    /// </summary>
    public async Task Handle(AutoConnectProtocolChanged notification, CancellationToken cancellationToken)
    {
        SetAnalyticsContext();
        IsAutomaticServer = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();
    }

    /// <summary>
    /// Clears the stale flag before loading. If a language change marks the lists stale during the
    /// load, the flag stays set and a later expansion rebuilds them. A failure sets the flag again
    /// and is logged rather than thrown.
    /// </summary>
    private async Task BuildLists()
    {
        try
        {
            _listsAreStale = false;
            // With ConfigureAwait(false), the code after this await is not bound to resume on the
            // caller's synchronization context.
            await UpdateLists().ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            _listsAreStale = true;
            _logger.LogError(exception, "Failed to build the preferred location lists");
        }

        SetAnalyticsContext();
    }

    /// <summary>
    /// Banner visibility is updated on both expand and collapse. List loading happens only on
    /// expand, and only if the lists were never built or are stale.
    /// </summary>
    private void OnBarExpandedChanged()
    {
        NotifyOfBannerVisibilityChange();

        if (!BarExpanded)
        {
            return;
        }

        if (_listsLoad is null || _listsAreStale)
        {
            // The task is not awaited, so the setter returns at once. SafeIgnore hands any fault
            // to the logger.
            EnsureListsBuilt().SafeIgnore(_logger);
        }
    }
    
    /// <summary>
    /// Prevents two builds from running at the same time. While a build is running, its task is
    /// returned. Once it has completed or faulted, a new build is started and stored in _listsLoad.
    /// </summary>
    private Task EnsureListsBuilt()
    {
        var task = _listsLoad;
        if (task is not null && !task.IsCompleted)
        {
            return _listsLoad;
        }

        _listsLoad = BuildLists();
        return _listsLoad;
    }

    /// <summary>
    /// An empty AddedItems means the selection was cleared, which is treated as the pinned "any
    /// country" item. Otherwise the first added item is the new country.
    /// </summary>
    public async Task SelectedCountryChanged(System.Windows.Controls.SelectionChangedEventArgs args)
    {
        IsPinnedItemCountrySelected = args.AddedItems.IsNullOrEmpty();
        if (!IsPinnedItemCountrySelected)
        {
            // SelectedGroup must be set here. It is dereferenced without a null check when the
            // query is written.
            var newCountry = (CountryGroupListEntry)args.AddedItems[0];
            // Remove cities from previous choice
            await UpdateCity();
            // Set group country
            await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, newCountry?.Country.CountryID, null, null);
            // Publishes only for a real country pick. CountryPinnedPreferredLocationSelected
            // handles the pinned path.
            OnSettingsChanged();
        }

        SetAnalyticsContext();
    }

    /// <summary>
    /// Writes the city into the query when one is picked. When the selection is cleared, it writes
    /// the country with city null. Without a selected country it writes nothing but still publishes
    /// the change.
    /// </summary>
    public async Task SelectedCityChanged(System.Windows.Controls.SelectionChangedEventArgs args)
    {
        IsPinnedItemCitySelected = args.AddedItems.IsNullOrEmpty();
        if (!IsPinnedItemCitySelected)
        {
            var newCity = (CityGroupListEntry)args.AddedItems[0];
            // Set group city
            if (SelectedCountry is not null)
            {
                await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup,
                    SelectedCountry.Country.CountryID, newCity?.City.CityId, null);
            }
        }
        else if (SelectedCountry is not null)
        {
            // Set group country
            await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, SelectedCountry.Country.CountryID, null, null);
        }

        SetAnalyticsContext();
        OnSettingsChanged();
    }

    /// <summary>
    /// Runs for both user clicks and programmatic selection. Comparing against the persisted query
    /// tells them apart, so only a real change of group is written back.
    /// </summary>
    public async Task GroupChanged(System.Windows.Controls.SelectionChangedEventArgs args)
    {
        if (args.AddedItems.IsNullOrEmpty())
        {
            return;
        }

        // Analytics and the pinned "fastest" entry are updated before the query is read, using the
        // newly added group.
        var groupEntry = (ServerGrouptListEntry)args.AddedItems[0];
        SetPinnedItemOnGroupChange(groupEntry?.ServerGroup);
        SendGroupUIEvents(groupEntry);
        SendGroupClickUiEvents(groupEntry?.ServerGroup);

        var query = await _preferredLocationSettings.GetPreferredLocationQuery();
        if (query.ServerGroup != groupEntry.ServerGroup)
        {
            // Group changed on user interaction, update persisted setting
            await SetSelectedGroups(groupEntry);
        }

        // Reloads countries for the new group and then recomputes the pinned flags from the
        // resulting selections.
        await SetCountries(groupEntry.ServerGroup);
        UpdateSelectedValues();
        SetAnalyticsContext();
        OnSettingsChanged();
    }

    /// <summary>
    /// Persists only while the Dedicated IP group is selected. The query then carries just the
    /// server ID, with no country or city.
    /// </summary>
    public async Task SelectedDedicatedIpChanged(System.Windows.Controls.SelectionChangedEventArgs args)
    {
        IsPinnedItemDedicatedIpSelected = args.AddedItems.IsNullOrEmpty();

        if (!IsPinnedItemDedicatedIpSelected && SelectedGroup.ServerGroup == ServerGroup.DedicatedIP)
        {
            var newDedicatedIp = (DedicatedIpServerListEntry)args.AddedItems[0];
            await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, null, null,
                newDedicatedIp?.ServerDedicatedIpList.ServerID);
            OnSettingsChanged();
        }

        SetAnalyticsContext();
    }

    /// <summary>
    /// Resets country and city together, because a city only has meaning within a country. The
    /// query is written with every location part null for the current group.
    /// </summary>
    public async Task CountryPinnedPreferredLocationSelected()
    {
        _logger.LogUserJourneyEvent(CountrySelectedUserJourneyEventName);
        // Clear country and city list selection and set query country and city to any.
        SelectedCountry = null;
        SelectedCity = null;
        ShowCity = false;

        await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, null, null, null);
        OnSettingsChanged();
    }

    /// <summary>
    /// Clears only the city. The query keeps the selected country, or falls back to the whole group
    /// when no country is selected.
    /// </summary>
    public async Task CityPinnedPreferredLocationSelected()
    {
        _logger.LogUserJourneyEvent(CitySelectedUserJourneyEventName);
        // Clear city list selection and set query city to any.
        SelectedCity = null;
        if (SelectedCountry is null)
        {
            await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, null, null, null);
            return;
        }

        await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, SelectedCountry.Country.CountryID, null, null);
        OnSettingsChanged();
    }

    public async Task DedicatedIpPinnedPreferredLocationSelected()
    {
        _logger.LogUserJourneyEvent(DedicatedIPSelectedUserJourneyEventName);
        SelectedDedicatedIp = null;
        await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, null, null, null);
    }

    /// <summary>
    /// The location is taken from the bound SelectedDedicatedServer property rather than from args,
    /// and is written through the dedicated-server query method with country ID, city ID and server
    /// UUID.
    /// </summary>
    public async Task SelectedDedicatedServerChanged(System.Windows.Controls.SelectionChangedEventArgs args)
    {
        IsPinnedItemDedicatedServerSelected = args.AddedItems.IsNullOrEmpty();

        if (!IsPinnedItemDedicatedServerSelected && SelectedGroup.ServerGroup == ServerGroup.DedicatedServer)
        {
            var location = SelectedDedicatedServer?.Server.Location;
            await _preferredLocationSettings.SetDedicatedServerPreferredLocationQuery(
                location?.Country.Id,
                location?.Country.City.Id,
                SelectedDedicatedServer?.Server.Uuid);
            OnSettingsChanged();
        }

        SetAnalyticsContext();
    }

    public async Task DedicatedServerPinnedPreferredLocationSelected()
    {
        SelectedDedicatedServer = null;
        await _preferredLocationSettings.SetPreferredLocationQuery(SelectedGroup.ServerGroup, null, null, null);
    }

    /// <summary>
    /// Order matters: the flag is set before the click event is logged so that the logged name
    /// matches the new mode, and it is persisted before the banner and analytics read it.
    /// </summary>
    public async Task ToggleServerSelection(PreferredLocationChoiceType value)
    {
        IsAutomaticServer = value == PreferredLocationChoiceType.Automatic;
        SendServerSelectionClickEvents();
        await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(IsAutomaticServer);
        NotifyOfBannerVisibilityChange();
        SetAnalyticsContext();
        OnSettingsChanged();
    }

    /// <summary>
    /// Hides the "fastest" entry when a dedicated group has something to show. For example, a
    /// DedicatedIP group for a user with dedicated IPs gets null, while Standard or Double get a
    /// fresh entry. Null input leaves the entry unchanged.
    /// </summary>
    private void SetPinnedItemOnGroupChange(ServerGroup? groupEntry)
    {
        if (!groupEntry.HasValue)
        {
            return;
        }

        if (groupEntry.HasValue && groupEntry == ServerGroup.DedicatedIP && _userDedicatedIpProvider.UserHasDedicatedIps
            || (groupEntry.HasValue && groupEntry == ServerGroup.DedicatedServer && _currentUser.DedicatedServers.Count != 0))
        {
            // PinnedFastest should not be displayed together with list of groups.
            PinnedFastest = null;
        }
        else
        {
            // PinnedFastest should be displayed together with list of groups.
            PinnedFastest = new ListEntryBase
            {
                Text = UiLocalizationExtensions.GetEnumValue(TranslationKeys.GeneralFastestServer),
                ShowLeftIcon = true,
                LeftIconType = MelranexUiIcons.Bolt
            };
        }
    }

    /// <summary>
    /// Navigating with action "ShowAutoConnectSettings" opens the bar, which also starts loading
    /// the lists.
    /// </summary>
    public Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
    {
        if (args.GetValue<string>("action") == "ShowAutoConnectSettings")
        {
            BarExpanded = true;
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// Resolves the dedicated IP first, because the DedicatedIP case persists it. When a dedicated
    /// group has no current entry, the default branch writes the group with no location.
    /// </summary>
    private async Task SetSelectedGroups(ServerGrouptListEntry selectedGroup)
    {
        SelectedDedicatedIp = await GetDedicatedIP();

        switch (selectedGroup.ServerGroup)
        {
            case ServerGroup.DedicatedIP when SelectedDedicatedIp is not null:
                await _preferredLocationSettings.SetPreferredLocationQuery(
                    SelectedGroup.ServerGroup,
                    null, null,
                    SelectedDedicatedIp?.ServerDedicatedIpList.ServerID);
                break;
            case ServerGroup.DedicatedServer when SelectedDedicatedServer is not null:
                var location = SelectedDedicatedServer?.Server.Location;
                await _preferredLocationSettings.SetDedicatedServerPreferredLocationQuery(
                    location?.Country.Id,
                    location?.Country.City.Id,
                    SelectedDedicatedServer.Server.Uuid);
                break;
            default:
            {
                await _preferredLocationSettings.SetPreferredLocationQuery(
                    SelectedGroup.ServerGroup,
                    null, null, null);
                break;
            }
        }

        // Refreshes the dedicated-group flags and lists after the query is written, so that the
        // selections reflect the new group.
        await UpdateGroupItems();
        await SetCountries(selectedGroup.ServerGroup);
        OnSettingsChanged();
    }

    /// <summary>
    /// Country settings are applied only when the group has countries. For a group with none, the
    /// previous city and country state is left untouched.
    /// </summary>
    private async Task SetCountries(ServerGroup group)
    {
        await UpdateCountries(group);
        if (Countries.Count != 0)
        {
            // Get countries, cities and set country and city from query.
            await UpdateCountrySettings();
        }
    }

    /// <summary>
    /// Entering a dedicated group hides the city list and picks the persisted dedicated IP, or the
    /// first dedicated server.
    /// </summary>
    private async Task UpdateGroupItems()
    {
        IsDedicatedIP = SelectedGroup.ServerGroup == ServerGroup.DedicatedIP;
        IsDedicatedServer = SelectedGroup.ServerGroup == ServerGroup.DedicatedServer;

        if (IsDedicatedIP)
        {
            SelectedDedicatedIp = await GetDedicatedIP();
            ShowCity = false;
        }

        if (IsDedicatedServer)
        {
            SelectedDedicatedServer = DedicatedServers.FirstOrDefault();
            ShowCity = false;
        }
    }

    /// <summary>
    /// An empty settings result returns early and keeps the current selections. When a query is
    /// passed, the city comes from its CityId; otherwise the helper decides.
    /// </summary>
    private async Task UpdateCountrySettings(VpnServerQuery? query = null)
    {
        var settings = await _queryHelper.GetCountrySettingsForCountry(Countries, SelectedGroup.ServerGroup);

        if (settings.IsEmpty)
        {
            return;
        }

        ShowCity = settings.ShowCity;

        if (settings.Cities is not null)
        {
            Cities.Update(settings.Cities);
        }

        if (settings.SelectedCityReset)
        {
            SelectedCity = null;
        }

        SelectedCountry = settings.Country;
        
        // Assigned after Cities has been updated, so the lookup searches the current country's
        // cities.
        SelectedCity = await GetSettingsCity(query);
    }

    /// <summary>
    /// With a query, the city is found by matching CityId in Cities, and null is returned when no
    /// city matches. Without one, the choice is delegated to the query helper.
    /// </summary>
    private async Task<CityGroupListEntry?> GetSettingsCity(VpnServerQuery? query = null)
    {
        if (query is not null)
        {
            return Cities?.FirstOrDefault(x => x.City.CityId == query.CityId);
        }
        else
        {
            return await _queryHelper.GetSettingsCity(Cities);
        }
    }

    /// <summary>
    /// SelectedCountry must already be set. The city list is shown only when the country has more
    /// than one city. For example, a country with one city hides the list and clears SelectedCity
    /// without replacing Cities.
    /// </summary>
    private async Task UpdateCity()
    {
        var cities = await _queryHelper.GetCityEntriesForCountry(SelectedGroup.ServerGroup, SelectedCountry!.Country.CountryID);
        ShowCity = cities.Count > 1;
        if (!ShowCity)
        {
            SelectedCity = null;
            return;
        }

        Cities.Update(cities);

        SelectedCity = await GetSettingsCity();
    }

    /// <summary>
    /// Falls back to the first listed dedicated IP when the helper finds no persisted one, but only
    /// if the user has dedicated IPs and an active subscription.
    /// </summary>
    private async Task<DedicatedIpServerListEntry?> GetDedicatedIP()
    {
        var selectedDip = await _queryHelper.GetDedicatedIpServer(DedicatedIpServers);

        if (selectedDip is null
            && _userDedicatedIpProvider is { UserHasDedicatedIps: true, UserHasDedicatedIpServiceSubscription: true })
        {
            selectedDip = DedicatedIpServers.FirstOrDefault();
        }

        return selectedDip;
    }

    /// <summary>
    /// Full rebuild from the persisted query. UpdateGroups may fall back to the first available
    /// group, so countries are loaded for SelectedGroup rather than for query.ServerGroup.
    /// </summary>
    private async Task UpdateLists()
    {
        var query = await _preferredLocationSettings.GetPreferredLocationQuery();
        await UpdateGroups(query.ServerGroup);
        await UpdateCountries(SelectedGroup.ServerGroup);
        await UpdateCountrySettings(query);
        await UpdateDedicatedIpServers();
        UpdateDedicatedServers();
        // Computed last, after every selection has been set, so that the pinned flags match the
        // final state.
        UpdateSelectedValues();
        SetPinnedItemOnGroupChange(query.ServerGroup);
    }

    /// <summary>
    /// Picks the persisted group if it is still offered, otherwise the first group. For example, a
    /// persisted P2P query falls back to the first entry because P2P is filtered out.
    /// </summary>
    private async Task UpdateGroups(ServerGroup group)
    {
        var groupList = GetAvailableServerGroupEntries();
        Groups.Update(groupList);

        SelectedGroup = Groups.FirstOrDefault(x => x.ServerGroup == group) ?? Groups.FirstOrDefault();
        await UpdateGroupItems();
    }

    private IEnumerable<ServerGrouptListEntry> GetAvailableServerGroupEntries()
    {
        // Dedicated IP needs both the IPs and the subscription. Dedicated servers need the
        // subscription, a connectable server and the feature flag.
        var hasDedicatedIps = _userDedicatedIpProvider is { UserHasDedicatedIps: true, UserHasDedicatedIpServiceSubscription: true };
        var isDedicatedServerAvailable =
            _userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable()
            && _userDedicatedServerFacade.HasConnectableServer()
            && _featureConfig.CurrentValue.AreDedicatedServersEnabled;

        var serverGroupEntries = _queryHelper.GetAvailableServerGroupEntries()
            .Where(x =>
                x.ServerGroup switch
                {
                    ServerGroup.P2P => false, // this is intended and must stay in code to lock Preferred Server on P2P and not show it in the UI.
                    ServerGroup.DedicatedIP => hasDedicatedIps,
                    ServerGroup.DedicatedServer => isDedicatedServerAvailable,
                    _ => true
                });
        return serverGroupEntries;
    }

    private async Task UpdateCountries(ServerGroup group)
    {
        var countries = await _queryHelper.GetCountryEntriesForGroup(group);
        Countries.Update(countries);
    }

    /// <summary>
    /// Narrows the list to the user's own IPs by matching ServerID to Id. If nothing matches, the
    /// full list is kept. For example, servers {1,2,3} with user IDs {2} show only 2, while user
    /// IDs {9} keep all three.
    /// </summary>
    private async Task UpdateDedicatedIpServers()
    {
        var serverList = await _queryHelper.GetDedicatedIpGroups();

        if (serverList.Length > 0)
        {
            if (_userDedicatedIpProvider.UserHasDedicatedIps)
            {
                var userDedicatedIps = _userDedicatedIpProvider.UserDedicatedIpServers.SafeToArray();
                // selecting dips available for user
                var result = serverList
                    .Where(x =>
                        userDedicatedIps.Any(y =>
                            x.ServerID == y.Id)).ToArray();

                if (result.Length > 0)
                {
                    serverList = result;
                }
            }

            var dips = _queryHelper.GetDedicatedIpEntries(serverList);
            DedicatedIpServers.Update(dips);
        }
        else
        {
            // Clears the list when the helper returns no dedicated IP groups.
            DedicatedIpServers.Update([]);
        }

        SelectedDedicatedIp = await GetDedicatedIP();
    }

    /// <summary>
    /// Lists the current user's dedicated servers and preselects the first, or null when there are
    /// none.
    /// </summary>
    private void UpdateDedicatedServers()
    {
        var dedicatedServers = _currentUser.DedicatedServers;
        DedicatedServers.Update(_queryHelper.GetDedicatedServerEntries(dedicatedServers));
        SelectedDedicatedServer = DedicatedServers.FirstOrDefault();
    }

    /// <summary>
    /// Raises PinnedFastest so that its text is re-read, and marks the lists stale. They rebuild
    /// now if the bar is open, or on the next expansion otherwise.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(PinnedFastest));
        _listsAreStale = true;
        if (BarExpanded)
        {
            EnsureListsBuilt().SafeIgnore(_logger);
        }
    }

    /// <summary>
    /// Dispatches on the entry type. Entries of other types fall back to their ToString text, and a
    /// null entry never matches.
    /// </summary>
    private bool Matches(object? entry, string? text) => entry switch
    {
        CountryGroupListEntry countryEntry => MatchesCountry(countryEntry, text),
        CityGroupListEntry cityEntry => MatchesCity(cityEntry, text),
        DedicatedIpServerListEntry dipEntry => MatchesDedicatedIp(dipEntry, text),
        DedicatedServerListEntry dedicatedServerEntry => dedicatedServerEntry.Text.ContainsIgnoringCase(text)
                                                         || MatchesEnglishName(dedicatedServerEntry.Server.Name, text),
        _ => entry?.ToString()?.ContainsIgnoringCase(text) ?? false,
    };

    /// <summary>
    /// A match can come from the displayed text, the English name, or a translated country name
    /// looked up by country code when translations are enabled.
    /// </summary>
    private bool MatchesDedicatedIp(DedicatedIpServerListEntry entry, string? text) =>
        entry.Text.ContainsIgnoringCase(text)
        || MatchesEnglishName(entry.ServerDedicatedIpList.ServerName, text)
        || (IsTranslationEnabled && _locationNameSearch.MatchesCountry(entry.ServerDedicatedIpList.CountryCode, text));

    private bool MatchesCountry(CountryGroupListEntry entry, string? text) =>
        entry.Text.ContainsIgnoringCase(text)
        || MatchesEnglishName(entry.Country.CountryName, text)
        || (IsTranslationEnabled && _locationNameSearch.MatchesCountry(entry.Country.CountryCode, text));

    private bool MatchesCity(CityGroupListEntry entry, string? text) =>
        entry.Text.ContainsIgnoringCase(text)
        || MatchesEnglishName(entry.City.CityName, text)
        || (IsTranslationEnabled && _locationNameSearch.MatchesCity(entry.City.CityCode, text));

    /// <summary>
    /// Null or empty English names never match.
    /// </summary>
    private static bool MatchesEnglishName(string? englishName, string? text) =>
        !string.IsNullOrEmpty(englishName) && englishName.ContainsIgnoringCase(text);

    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    /// <summary>
    /// The banner is visible only in manual mode with the bar open.
    /// </summary>
    private void NotifyOfBannerVisibilityChange()
    {
        PreferredLocationDedicatedIpUpsellViewModel.SetBannerVisibility(!IsAutomaticServer && BarExpanded)
            .SafeIgnore(_logger);
    }

    /// <summary>
    /// A null selection means the pinned "any" item of that list is active.
    /// </summary>
    private void UpdateSelectedValues()
    {
        IsPinnedItemCountrySelected = SelectedCountry is null;
        IsPinnedItemCitySelected = SelectedCity is null ;
        IsPinnedItemDedicatedIpSelected = SelectedDedicatedIp is null;
        IsPinnedItemDedicatedServerSelected = SelectedDedicatedServer is null;
    }

    private void SendServerSelectionClickEvents()
    {
        _logger.LogUserJourneyEvent(IsAutomaticServer
            ? AutomaticServerSelectionClickedUserJourneyEventName
            : ManualServerSelectionClickedUserJourneyEventName);
    }

    /// <summary>
    /// Sends a button analytics event only for the DedicatedServer group. Other groups are recorded
    /// by SendGroupUIEvents.
    /// </summary>
    private void SendGroupClickUiEvents(ServerGroup? groupEntry)
    {
        if (groupEntry.HasValue && groupEntry == ServerGroup.DedicatedServer)
        {
            _analytics.ButtonClicked("settings", "preferred_location", "dedicated_server");
        }
    }
    
    /// <summary>
    /// Logs one journey event for each known group. Groups without a case, and null, log nothing.
    /// </summary>
    private void SendGroupUIEvents (ServerGrouptListEntry? groupEntry)
    {
        if (groupEntry?.ServerGroup is null)
        {
            return;
        }

        switch (groupEntry?.ServerGroup)
        {
            case ServerGroup.Standard:
                _logger.LogUserJourneyEvent(StandardServerGroupSelectedUserJourneyEventName);
                break;
            case ServerGroup.Double:
                _logger.LogUserJourneyEvent(DoubleServerGroupSelectedUserJourneyEventName);
                break;
            case ServerGroup.Onion:
                _logger.LogUserJourneyEvent(OnionServerGroupSelectedUserJourneyEventName);
                break;
            case ServerGroup.DedicatedIP:
                _logger.LogUserJourneyEvent(DedicatedServerGroupSelectedUserJourneyEventName);
                break;
            case ServerGroup.P2P:
                _logger.LogUserJourneyEvent(P2PServerGroupSelectedUserJourneyEventName);
                break;
            case ServerGroup.Obfuscated:
                _logger.LogUserJourneyEvent(ObfuscatedServerGroupSelectedUserJourneyEventName);
                break;
        }
    }
    
    /// <summary>
    /// Pushes the current mode, group, country code and city name. Any of the location parts may be
    /// null when nothing is selected.
    /// </summary>
    private void SetAnalyticsContext()
    {
        _contextSetter.SetAnalyticsContext(
            IsAutomaticServer,
            SelectedGroup?.ServerGroup,
            SelectedCountry?.Country.CountryCode,
            SelectedCity?.City.CityName);
    }

    /// <summary>
    /// Fire-and-forget publication without a cancellation token, so a listener's work is not tied
    /// to this view's lifetime.
    /// </summary>
    private void OnSettingsChanged() => _eventFacade.PublishAndForget(new PreferredLocationSettingsChanged(), CancellationToken.None);
}
