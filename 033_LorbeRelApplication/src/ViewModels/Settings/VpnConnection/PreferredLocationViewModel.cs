/*
 * Backs the preferred-location settings screen, where the user picks one of four options: the
 * fastest server, a specific location, a dedicated IP or a dedicated server. Each command records
 * a UI click and runs a save delegate through SaveSelection. On success SaveSelection reloads the
 * screen state with LoadPreferredLocation and then publishes PreferredLocationSettingsChanged.
 * LoadPreferredLocation reads the stored query and the fastest flag, works out display names, and
 * only then writes the bound properties. It also runs on activation, on two incoming events while
 * the screen is active, and on language changes; Dispose undoes the language-change registration
 * made in the constructor.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Settings;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Application.ViewModels.Settings.VpnConnection.Models;
using LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.PreferredLocation;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers;
using LorbeRel.Service.Contracts.Models.Settings;
using FendaTo.BridaLia.Interfaces;
using FendaTo.Core.Enums;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection
{
    public sealed partial class PreferredLocationViewModel : Screen, IDisposable,
        IEventHandler<AutoConnectProtocolChanged>
        ,IUiEventHandler<PreferredLocationQueryChanged>
    {
        /// <summary>
        /// User-journey event names passed to LogUserJourneyEvent. GetGroupSelectedUserJourneyEvent
        /// picks among the four group names, SaveDedicatedIp logs the dedicated-group name, and the
        /// remaining names come from SaveFastest, LogFastestLocationSelection and
        /// LogManualSelection.
        /// </summary>
        private const string StandardServerGroupSelectedUserJourneyEventName = "StandardServerGroupSelected";
        private const string DoubleServerGroupSelectedUserJourneyEventName = "DoubleServerGroupSelected";
        private const string OnionServerGroupSelectedUserJourneyEventName = "OnionServerGroupSelected";
        private const string ObfuscatedServerGroupSelectedUserJourneyEventName = "ObfuscatedServerGroupSelected";
        private const string DedicatedServerGroupSelectedUserJourneyEventName = "DedicatedServerGroupSelected";
        private const string CountrySelectedUserJourneyEventName = "CountryPreferredLocationSelected";
        private const string CitySelectedUserJourneyEventName = "CityPreferredLocationSelected";
        private const string AutomaticServerSelectionClickedUserJourneyEventName = "AutomaticServerSelectionClicked";
        private const string ManualServerSelectionClickedUserJourneyEventName = "ManualServerSelectionClicked";
        private readonly ITranslationProvider _translationProvider;
        private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
        private readonly IPreferredLocationQueryHelper _queryHelper;
        private readonly IServerStore _serverStore;
        private readonly ILocationNameTranslator _locationNameTranslator;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;
        private readonly ICurrentUser _currentUser;
        /// <summary>
        /// Read through CurrentValue at each use, so a configuration change takes effect on the
        /// next load or translation without recreating the view model.
        /// </summary>
        private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
        private readonly IPreferredLocationAnalyticsContextSetter _contextSetter;
        private readonly ISpecificLocationChooser _specificLocationChooser;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<PreferredLocationViewModel> _logger;
        private readonly IBridaLiaUiEvents _uiEvents;
        /// <summary>
        /// Backing fields for the bound properties. Their private setters are called only from
        /// LoadPreferredLocation, so the screen reflects the last successful load.
        /// </summary>
        private PreferredLocationType _selectedType;
        private bool _isDedicatedIpAvailable;
        private bool _isDedicatedServerAvailable;
        private string? _specificLocationName;
        private string? _dedicatedIpName;
        private string? _dedicatedServerName;

        /// <summary>
        /// Keeps the injected services and exposes the upsell view model as DedicatedIpUpsell. It
        /// registers HandleLanguageChanged with the translation provider, and only Dispose removes
        /// that registration.
        /// </summary>
        public PreferredLocationViewModel(
            ITranslationProvider translationProvider,
            IPreferredLocationPersistedSettings preferredLocationSettings,
            IPreferredLocationQueryHelper queryHelper,
            IServerStore serverStore,
            ILocationNameTranslator locationNameTranslator,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            IUserDedicatedServerFacade userDedicatedServerFacade,
            ICurrentUser currentUser,
            IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
            IPreferredLocationAnalyticsContextSetter contextSetter,
            ISpecificLocationChooser specificLocationChooser,
            PreferredLocationDedicatedIpUpsellViewModel dedicatedIpUpsell,
            IEventFacade eventFacade,
            ILogger<PreferredLocationViewModel> logger,
            IBridaLiaUiEvents uiEvents)
        {
            _translationProvider = translationProvider;
            _preferredLocationSettings = preferredLocationSettings;
            _queryHelper = queryHelper;
            _serverStore = serverStore;
            _locationNameTranslator = locationNameTranslator;
            _userDedicatedIpProvider = userDedicatedIpProvider;
            _userDedicatedServerFacade = userDedicatedServerFacade;
            _currentUser = currentUser;
            _featureConfig = featureConfig;
            _contextSetter = contextSetter;
            _specificLocationChooser = specificLocationChooser;
            _eventFacade = eventFacade;
            _logger = logger;
            _uiEvents = uiEvents;
            DedicatedIpUpsell = dedicatedIpUpsell;

            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// The setter raises change notifications for the four derived Is*Selected flags as well as
        /// for itself, because those flags have no backing fields. Setting an equal value raises
        /// nothing.
        /// </summary>
        public PreferredLocationType SelectedType
        {
            get => _selectedType;
            private set
            {
                if (_selectedType == value)
                {
                    return;
                }

                _selectedType = value;
                NotifyOfPropertyChange(nameof(IsFastestSelected));
                NotifyOfPropertyChange(nameof(IsSpecificLocationSelected));
                NotifyOfPropertyChange(nameof(IsDedicatedIpSelected));
                NotifyOfPropertyChange(nameof(IsDedicatedServerSelected));
                NotifyOfPropertyChange(nameof(SelectedType));
            }
        }

        /// <summary>
        /// Computed from SelectedType on every read. They rely on the SelectedType setter to notify
        /// bindings when they change.
        /// </summary>
        public bool IsFastestSelected => SelectedType == PreferredLocationType.Fastest;
        public bool IsSpecificLocationSelected => SelectedType == PreferredLocationType.SpecificLocation;
        public bool IsDedicatedIpSelected => SelectedType == PreferredLocationType.DedicatedIp;
        public bool IsDedicatedServerSelected => SelectedType == PreferredLocationType.DedicatedServer;

        public bool IsDedicatedIpAvailable
        {
            get => _isDedicatedIpAvailable;
            private set
            {
                if (_isDedicatedIpAvailable == value)
                {
                    return;
                }

                _isDedicatedIpAvailable = value;
                NotifyOfPropertyChange(nameof(IsDedicatedIpAvailable));
            }
        }

        public bool IsDedicatedServerAvailable
        {
            get => _isDedicatedServerAvailable;
            private set
            {
                if (_isDedicatedServerAvailable == value)
                {
                    return;
                }

                _isDedicatedServerAvailable = value;
                NotifyOfPropertyChange(nameof(IsDedicatedServerAvailable));
            }
        }

        /// <summary>
        /// The ordinal comparison means that any change in the text, including case alone, raises a
        /// notification. Setting the same string again, or null over null, raises none.
        /// </summary>
        public string? SpecificLocationName
        {
            get => _specificLocationName;
            private set
            {
                if (string.Equals(_specificLocationName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _specificLocationName = value;
                NotifyOfPropertyChange(nameof(SpecificLocationName));
            }
        }

        public string? DedicatedIpName
        {
            get => _dedicatedIpName;
            private set
            {
                if (string.Equals(_dedicatedIpName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dedicatedIpName = value;
                NotifyOfPropertyChange(nameof(DedicatedIpName));
            }
        }

        public string? DedicatedServerName
        {
            get => _dedicatedServerName;
            private set
            {
                if (string.Equals(_dedicatedServerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dedicatedServerName = value;
                NotifyOfPropertyChange(nameof(DedicatedServerName));
            }
        }

        public PreferredLocationDedicatedIpUpsellViewModel DedicatedIpUpsell { get; }

        /// <summary>
        /// Evaluated on each call, so TranslateCountry and TranslateCity follow the current
        /// configuration.
        /// </summary>
        private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

        /// <summary>
        /// Ignored while the screen is inactive. OnActivateAsync reloads on every activation, so
        /// changes made during that time are still shown later.
        /// </summary>
        public Task Handle(PreferredLocationQueryChanged notification, CancellationToken cancellationToken)
        {
            if (!IsActive)
            {
                return Task.CompletedTask;
            }

            return LoadPreferredLocation();
        }

        public Task Handle(AutoConnectProtocolChanged notification, CancellationToken cancellationToken)
        {
            if (!IsActive)
            {
                return Task.CompletedTask;
            }

            return LoadPreferredLocation();
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// Reloads on every activation so the screen shows the current stored choice, including
        /// changes the inactive event handlers skipped.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await LoadPreferredLocation();
        }

        /// <summary>
        /// The toolkit's generator exposes each [RelayCommand] method as a bindable command named
        /// after the method plus "Command", for example SelectFastestCommand.
        /// </summary>
        [RelayCommand]
        private Task SelectFastest()
        {
            _uiEvents.ItemClicked(
                "preferred_location",
                "preferred_location_option",
                UIItemType.Button,
                "fastest_server");
            return SaveSelection(SaveFastest);
        }

        [RelayCommand]
        private async Task SelectSpecificLocation()
        {
            _uiEvents.ItemClicked(
                "preferred_location",
                "preferred_location_option",
                UIItemType.Button,
                "specific_location");
            // If the chooser returns null, the command ends without saving, reloading or
            // publishing anything.
            var location = await _specificLocationChooser.Choose();
            if (location is not null)
            {
                await SaveSelection(() => SaveSpecificLocation(location));
            }
        }

        [RelayCommand]
        private Task SelectDedicatedIp()
        {
            _uiEvents.ItemClicked(
                "preferred_location",
                "preferred_location_option",
                UIItemType.Button,
                "dedicated_ip");
            return SaveSelection(SaveDedicatedIp);
        }

        [RelayCommand]
        private Task SelectDedicatedServer()
        {
            _uiEvents.ItemClicked(
                "preferred_location",
                "preferred_location_option",
                UIItemType.Button,
                "dedicated_server");
            return SaveSelection(SaveDedicatedServer);
        }

        /// <summary>
        /// If the save delegate throws, the exception is logged and swallowed. The reload and the
        /// publish are then skipped, so the screen keeps its previous state and other listeners get
        /// no change message. On success the reload runs before the publish, and the publish is not
        /// awaited.
        /// </summary>
        private async Task SaveSelection(Func<Task> save)
        {
            try
            {
                await save();
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to save the preferred location");
                return;
            }

            await LoadPreferredLocation();
            _eventFacade.PublishAndForget(new PreferredLocationSettingsChanged());
        }

        /// <summary>
        /// Only the fastest flag is set to true; the stored query is kept. SaveDedicatedIp and
        /// SaveDedicatedServer can later reuse that query when the user switches back. No
        /// manual-selection event is logged here.
        /// </summary>
        private Task SaveFastest()
        {
            _logger.LogUserJourneyEvent(AutomaticServerSelectionClickedUserJourneyEventName);
            return _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(true);
        }

        /// <summary>
        /// LogManualSelection runs before anything is saved and reloaded, so SelectedType still
        /// holds the previous choice at that point. The chosen group, country and city are stored
        /// with null as the last argument, and the fastest flag is cleared.
        /// </summary>
        private Task SaveSpecificLocation(SpecificLocationChoice location)
        {
            LogManualSelection(GetGroupSelectedUserJourneyEvent(location.ServerGroup));
            LogFastestLocationSelection(location);
            return _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
                location.ServerGroup,
                location.CountryId,
                location.CityId,
                null);
        }

        /// <summary>
        /// Case by case: a null CountryId logs the country event and stops; a country with a null
        /// CityId logs the city event; when both ids are set, nothing is logged.
        /// </summary>
        private void LogFastestLocationSelection(SpecificLocationChoice location)
        {
            if (location.CountryId is null)
            {
                _logger.LogUserJourneyEvent(CountrySelectedUserJourneyEventName);
                return;
            }

            if (location.CityId is null)
            {
                _logger.LogUserJourneyEvent(CitySelectedUserJourneyEventName);
            }
        }

        /// <summary>
        /// Groups outside these four give null. LogManualSelection then logs at most the
        /// manual-selection event and no group event.
        /// </summary>
        private static string? GetGroupSelectedUserJourneyEvent(ServerGroup serverGroup)
        {
            return serverGroup switch
            {
                ServerGroup.Standard => StandardServerGroupSelectedUserJourneyEventName,
                ServerGroup.Double => DoubleServerGroupSelectedUserJourneyEventName,
                ServerGroup.Onion => OnionServerGroupSelectedUserJourneyEventName,
                ServerGroup.Obfuscated => ObfuscatedServerGroupSelectedUserJourneyEventName,
                _ => null
            };
        }

        /// <summary>
        /// Four outcomes. (1) The stored query is already DedicatedIP with a server id: only the
        /// fastest flag is cleared, so the earlier server is reused. (2) Otherwise, if the user has
        /// exactly one bought dedicated IP, that server's id is stored. (3) Otherwise, if the
        /// stored query is DedicatedIP without an id, only the flag is cleared. (4) Otherwise a
        /// DedicatedIP query with no server is stored.
        /// </summary>
        private async Task SaveDedicatedIp()
        {
            LogManualSelection(DedicatedServerGroupSelectedUserJourneyEventName);

            var query = await _preferredLocationSettings.GetPreferredLocationQuery();
            var isSaved = query.ServerGroup == ServerGroup.DedicatedIP;

            if (isSaved && query.SpecificServerID is not null)
            {
                await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(false);
            }
            else
            {
                var server = await GetSingleDedicatedIp();
                if (server is not null)
                {
                    await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
                        ServerGroup.DedicatedIP,
                        serverId: server.ServerConnectRelatedInfo.Id);
                }
                else if (isSaved)
                {
                    await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(false);
                }
                else
                {
                    await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
                        ServerGroup.DedicatedIP);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as SaveDedicatedIp, keyed on DedicatedServerUuid and on a
        /// single connectable server. Passing null to LogManualSelection logs only the
        /// manual-selection event, and only when the previous choice was fastest.
        /// </summary>
        private async Task SaveDedicatedServer()
        {
            LogManualSelection(null);

            var query = await _preferredLocationSettings.GetPreferredLocationQuery();
            var isSaved = query.ServerGroup == ServerGroup.DedicatedServer;
            if (isSaved && query.DedicatedServerUuid is not null)
            {
                await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(false);
                return;
            }

            var server = GetSingleDedicatedServer();
            if (server is not null)
            {
                // The server's Location may be null. In that case the country and city ids are
                // stored as null, and only the uuid identifies the server.
                var location = server.Location?.Country;
                await _preferredLocationSettings.SetDedicatedServerPreferredLocationQuery(
                    location?.Id,
                    location?.City.Id,
                    server.Uuid);
                return;
            }

            if (isSaved)
            {
                await _preferredLocationSettings.SetIsFastestChosenForPreferredLocation(false);
                return;
            }

            await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(ServerGroup.DedicatedServer);
        }

        /// <summary>
        /// Reads SelectedType before any reload. The manual-selection event is therefore logged
        /// only when the user moves away from fastest, not when switching between manual options.
        /// </summary>
        private void LogManualSelection(string? userJourneyEvent)
        {
            if (SelectedType == PreferredLocationType.Fastest)
            {
                _logger.LogUserJourneyEvent(ManualServerSelectionClickedUserJourneyEventName);
            }

            if (userJourneyEvent is not null)
            {
                _logger.LogUserJourneyEvent(userJourneyEvent);
            }
        }

        /// <summary>
        /// Every value is computed into locals before any property is set. A failure part way
        /// through leaves all bound properties as they were, and the exception is logged, not
        /// rethrown. Example: with the fastest flag true, SelectedType becomes Fastest whatever the
        /// stored query says, SpecificLocationName is null, and the dedicated names come only from
        /// single-server lookups.
        /// </summary>
        private async Task LoadPreferredLocation()
        {
            try
            {
                var query = await _preferredLocationSettings.GetPreferredLocationQuery();
                var isFastest = await _preferredLocationSettings.GetIsFastestChosenForPreferredLocation();
                var selectedType = isFastest ? PreferredLocationType.Fastest : ToPreferredLocationType(query);
                // The property pattern needs both flags true; either false makes the dedicated IP
                // option unavailable.
                var hasDedicatedIpService = _userDedicatedIpProvider is { UserHasDedicatedIps: true, UserHasDedicatedIpServiceSubscription: true };
                var hasDedicatedServerAccess = _userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable()
                    && _userDedicatedServerFacade.HasConnectableServer()
                    && _featureConfig.CurrentValue.AreDedicatedServersEnabled;
                // Computed even when another type is selected, because the analytics context below
                // uses its country code and city name whenever the stored query maps to a specific
                // location.
                var specificLocation = await GetSpecificLocation(query);
                var specificLocationName = selectedType == PreferredLocationType.SpecificLocation
                    ? specificLocation?.Name
                    : null;
                // If the user has exactly one dedicated IP, its name wins. The stored query is
                // consulted only when dedicated IP is the selected type and there is not exactly
                // one.
                var dedicatedIpName = await GetSingleDedicatedIpName()
                    ?? (selectedType == PreferredLocationType.DedicatedIp ? await GetDedicatedIpName(query) : null);
                // Same precedence as the dedicated IP name: a single connectable dedicated server
                // first, then the stored uuid, and the uuid only when that type is selected.
                var dedicatedServerName = FormatDedicatedServer(GetSingleDedicatedServer())
                    ?? (selectedType == PreferredLocationType.DedicatedServer ? GetDedicatedServerName(query) : null);

                SelectedType = selectedType;
                IsDedicatedIpAvailable = hasDedicatedIpService;
                IsDedicatedServerAvailable = hasDedicatedServerAccess;
                SpecificLocationName = specificLocationName;
                DedicatedIpName = dedicatedIpName;
                DedicatedServerName = dedicatedServerName;
                // The banner is shown for every choice except fastest. The returned task goes to
                // SafeIgnore with the logger and is not awaited.
                DedicatedIpUpsell.SetBannerVisibility(selectedType != PreferredLocationType.Fastest).SafeIgnore(_logger);
                _contextSetter.SetAnalyticsContext(
                    selectedType == PreferredLocationType.Fastest,
                    query.ServerGroup,
                    specificLocation?.CountryCode,
                    specificLocation?.CityName);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Failed to read the preferred location");
            }
        }

        /// <summary>
        /// Returns null for dedicated groups. Standard gets no group prefix, while other groups
        /// prefix their translated group name. Example: a Double query with country and city gives
        /// "&lt;group&gt;: &lt;city text&gt;, &lt;country text&gt;". Without a country id the
        /// result is the group name alone, or null for Standard. A country id absent from the
        /// group's list also gives null.
        /// </summary>
        private async Task<SpecificLocation?> GetSpecificLocation(VpnServerQuery query)
        {
            var locationType = ToPreferredLocationType(query);
            if (locationType != PreferredLocationType.SpecificLocation)
            {
                return null;
            }

            var name = query.ServerGroup == ServerGroup.Standard
                ? null
                : query.ServerGroup.Translate();

            if (query.CountryId is null)
            {
                return name is null ? null : new SpecificLocation(name, null, null);
            }

            var countries = await _queryHelper.GetCountryEntriesForGroup(query.ServerGroup);
            var country = countries.FirstOrDefault(x => x.Country.CountryID == query.CountryId);
            if (country is null)
            {
                return null;
            }

            CityGroupListEntry? city = null;
            // Cities are looked up only when a CityId is stored. A city id that is not found
            // leaves city null, so the name falls back to the country text.
            if (query.CityId is {} cityId)
            {
                var cities = await _queryHelper.GetCityEntriesForCountry(query.ServerGroup, query.CountryId.Value);
                city = cities.FirstOrDefault(x => x.City.CityId == cityId);
            }

            return new SpecificLocation(JoinWithGroupKnownParts(name, city?.Text, country.Text), country.Country.CountryCode, city?.City.CityName);
        }

        /// <summary>
        /// Looks first among the user's bought dedicated IP servers and formats a match with
        /// FormatDedicatedIp. Otherwise it takes the text of the first dedicated IP entry built
        /// from groups with the same ServerID, or null if there is none.
        /// </summary>
        private async Task<string?> GetDedicatedIpName(VpnServerQuery query)
        {
            if (query.ServerGroup != ServerGroup.DedicatedIP || query.SpecificServerID is not { } serverId)
            {
                return null;
            }

            var server = (await _serverStore.GetUserBoughtDedicatedIpServers())
                .FirstOrDefault(x => x.ServerConnectRelatedInfo.Id == serverId);
            if (server is not null)
            {
                return FormatDedicatedIp(server);
            }

            var dedicatedIpGroups = await _queryHelper.GetDedicatedIpGroups();
            var dedicatedIpEntries = _queryHelper.GetDedicatedIpEntries(dedicatedIpGroups.Where(x => x.ServerID == serverId));
            return dedicatedIpEntries.FirstOrDefault()?.Text;
        }

        private string? GetDedicatedServerName(VpnServerQuery query)
        {
            if (query.ServerGroup != ServerGroup.DedicatedServer || query.DedicatedServerUuid is not { } uuid)
            {
                return null;
            }

            // An unknown uuid leaves server null, and FormatDedicatedServer then returns null.
            var server = _currentUser.DedicatedServers.FirstOrDefault(x => x.Uuid == uuid);
            return FormatDedicatedServer(server);
        }

        private async Task<ServerDescription?> GetSingleDedicatedIp()
        {
            var servers = await _serverStore.GetUserBoughtDedicatedIpServers();
            // The list pattern matches exactly one non-null element. Zero servers, two or more, or
            // a single null entry all give null.
            return servers is [{ } server] ? server : null;
        }

        private async Task<string?> GetSingleDedicatedIpName()
        {
            var server = await GetSingleDedicatedIp();
            return server is not null ? FormatDedicatedIp(server) : null;
        }

        private DedicatedServer? GetSingleDedicatedServer()
        {
            // Take(2) is enough to tell exactly one connectable server from several without
            // enumerating the whole collection.
            var servers = _currentUser.DedicatedServers.Where(x => x.IsConnectableServer).Take(2).ToArray();
            return servers is [{ } server] ? server : null;
        }

        /// <summary>
        /// Uses the stored server Number when present and otherwise the number extracted from the
        /// server name. Example: city "A", country "B", number 3 gives "A, B, #3".
        /// </summary>
        private string FormatDedicatedIp(ServerDescription server)
        {
            var metadata = server.MetaData;
            var area = TranslateCity(metadata.CityCode, metadata.CityName);
            var location = TranslateCountry(metadata.CountryCode, metadata.CountryName);
            return FormatServerName(area, location, server.ServerConnectRelatedInfo.Number ?? ServerNumberExtractor.ExtractServerNumber(server.ServerConnectRelatedInfo.Name));
        }

        /// <summary>
        /// No city code is available here, so TranslateCity receives null for it. When city,
        /// country and number are all missing, the raw server name is returned, which may itself be
        /// null.
        /// </summary>
        private string? FormatDedicatedServer(DedicatedServer? server)
        {
            if (server is null)
            {
                return null;
            }

            var location = server.Location?.Country;
            var area = TranslateCity(null, location?.City.Name);
            var country = TranslateCountry(location?.Code, location?.Name);
            return FormatServerName(area, country, ServerNumberExtractor.ExtractServerNumber(server.Name ?? string.Empty)) ?? server.Name;
        }

        /// <summary>
        /// Joins city, country and "#number" in that order, with missing parts left out. Example:
        /// null city, country "B", number 7 gives "B, #7".
        /// </summary>
        private static string? FormatServerName(string? city, string? country, int? serverNumber)
        {
            string[] parts =
            [
                city,
                country,
                serverNumber is { } number ? $"#{number}" : null,
            ];

            return JoinKnownParts(parts);
        }

        /// <summary>
        /// Whitespace-only and null parts are dropped. With nothing left the result is null rather
        /// than an empty string.
        /// </summary>
        private static string? JoinKnownParts(params string?[] parts)
        {
            var values = parts.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x!).ToArray();
            return values.Length == 0 ? null : string.Join(", ", values);
        }

        /// <summary>
        /// The "group: " prefix is added only when at least one part remains. ("G", null, "Z")
        /// gives "G: Z", (null, "C", "Z") gives "C, Z", and a group with no parts gives null.
        /// </summary>
        private static string? JoinWithGroupKnownParts(string? groupName, params string?[] parts)
        {
            var values = parts.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x!).ToArray();
            var group = string.IsNullOrWhiteSpace(groupName) ? string.Empty : $"{groupName}: ";
            return values.Length == 0 ? null : group + string.Join(", ", values);
        }

        /// <summary>
        /// Returns the name unchanged when translation is disabled or the name is null or empty.
        /// The translator is called only with a non-empty name.
        /// </summary>
        private string? TranslateCountry(string? countryCode, string? countryName)
        {
            if (!IsTranslationEnabled || string.IsNullOrEmpty(countryName))
            {
                return countryName;
            }

            return _locationNameTranslator.Country(countryCode, countryName);
        }

        /// <summary>
        /// Applies the same rule as TranslateCountry to city names.
        /// </summary>
        private string? TranslateCity(string? cityCode, string? cityName)
        {
            if (!IsTranslationEnabled || string.IsNullOrEmpty(cityName))
            {
                return cityName;
            }

            return _locationNameTranslator.City(cityCode, cityName);
        }

        /// <summary>
        /// Ignores the fastest flag. Every group other than the two dedicated ones, including
        /// Standard, maps to SpecificLocation.
        /// </summary>
        private static PreferredLocationType ToPreferredLocationType(VpnServerQuery query)
        {
            return query.ServerGroup switch
            {
                ServerGroup.DedicatedIP => PreferredLocationType.DedicatedIp,
                ServerGroup.DedicatedServer => PreferredLocationType.DedicatedServer,
                _ => PreferredLocationType.SpecificLocation
            };
        }

        /// <summary>
        /// Reloads so translated names follow the new language. The handler returns void, so the
        /// reload task is handed to SafeIgnore instead of being awaited. Inactive screens are
        /// refreshed by OnActivateAsync instead.
        /// </summary>
        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            if (IsActive)
            {
                LoadPreferredLocation().SafeIgnore(_logger);
            }
        }

        /// <summary>
        /// Name is the display text; CountryCode and CityName feed the analytics context.
        /// </summary>
        private sealed record SpecificLocation(string Name, string? CountryCode, string? CityName);
    }
}
