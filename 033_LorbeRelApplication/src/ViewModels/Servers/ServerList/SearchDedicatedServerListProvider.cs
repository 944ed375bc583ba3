/*
 * Supplies the current user's dedicated servers to the search overlay. It keeps `Source` in step
 * with the user's connectable dedicated servers, filters both the items and their single group by
 * the search text, and turns a chosen item into a connection request. Each
 * `DedicatedServerListUpdated` notification merges freshly mapped servers into `Source`. A
 * language change clears `Source` and refills it on the dispatcher. The shared `_groupingKey` is
 * the only group key, and its `IsEnabled` flag, taken from the feature config, gates whether the
 * group passes the filter.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Collections;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Collections.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;
using LorbeRel.Core;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Helpers;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class SearchDedicatedServerListProvider
    : ISearchOverlayConnectionTargetProvider,
        ISubscribedUiEventHandler<DedicatedServerListUpdated>
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger<SearchDedicatedServerListProvider> _logger;
    private readonly ICurrentUser _currentUser;
    private readonly ICountryAliasProvider _countryAliasProvider;
    private readonly IEventFacade _eventFacade;
    private readonly IDispatcher _dispatcher;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly ILocationNameSearch _locationNameSearch;
    private readonly IServerDisplayNameFormatter _serverDisplayNameFormatter;

    /// <summary>
    /// Read from the options monitor on every use, so the filters see config changes at once, while
    /// display names only change on the next merge or rebuild.
    /// </summary>
    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    /// <summary>
    /// One key instance shared by every item; its `IsEnabled` is changed in place rather than
    /// replaced.
    /// </summary>
    private readonly DedicatedServersGroupKey _groupingKey =
        new()
        {
            Title = TranslationKeys.ServerList_DedicatedServers_grouping_title,
            AutomationId = "ServerList_SearchOverlayDedicatedServersHeader",
        };

    public ObservableRangeCollection<IConnectionTarget> Source { get; } = new();
    public GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget> Options { get; }

    public SearchDedicatedServerListProvider(
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILogger<SearchDedicatedServerListProvider> logger,
        ICurrentUser currentUser,
        ICountryAliasProvider countryAliasProvider,
        IEventFacade eventFacade,
        IDispatcher dispatcher,
        ILocationNameTranslator locationNameTranslator,
        ILocationNameSearch locationNameSearch,
        IServerDisplayNameFormatter serverDisplayNameFormatter,
        ITranslationProvider translationProvider
    )
    {
        _featureConfig = featureConfig;
        _logger = logger;
        _currentUser = currentUser;
        _countryAliasProvider = countryAliasProvider;
        _eventFacade = eventFacade;
        _dispatcher = dispatcher;
        _locationNameTranslator = locationNameTranslator;
        _locationNameSearch = locationNameSearch;
        _serverDisplayNameFormatter = serverDisplayNameFormatter;

        // Set once here from config; afterwards it is refreshed only when a server-list update is
        // handled.
        _groupingKey.IsEnabled = _featureConfig.CurrentValue.AreDedicatedServersEnabled;

        // Every item maps to `_groupingKey`, and `Predefined` lists it up front. Items are sorted
        // by `DisplayName`; anything that is not a `DedicatedServer` gets the sort key 0. The
        // group filter names `IsEnabled` as the property it depends on.
        Options = new GroupedCollectionOptions<IConnectionTargetGroupKey, IConnectionTarget>
        {
            Group = new GroupOptions<IConnectionTargetGroupKey, IConnectionTarget>
            {
                Selector = _ => _groupingKey,

                Sort = new SortDescription<IConnectionTargetGroupKey> { Selector = _ => "#3" },

                Predefined = [_groupingKey],

                Factory = _ => new DedicatedServersGroup(_groupingKey),

                Filter = new FilterDescription<IGrouping<IConnectionTargetGroupKey, IConnectionTarget>, string>
                {
                    Predicate = OnGroupFilter,
                    Properties = ["IsEnabled"],
                },
            },
            Item = new ItemOptions<IConnectionTarget>
            {
                Sort = new SortDescription<IConnectionTarget>
                {
                    Selector = x => x is DedicatedServer dedicatedServer ? dedicatedServer.DisplayName : 0,
                },

                Filter = new FilterDescription<IConnectionTarget, string> { Predicate = OnItemFilter },
            },
        };

        // A language change rebuilds the list so that translated country and city display names
        // are recomputed.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public Task Handle(DedicatedServerListUpdated notification, CancellationToken ct)
    {
        // Items are merged before `IsEnabled` is refreshed from the same config value that
        // `UpdateServers` reads.
        UpdateServers();
        _groupingKey.IsEnabled = _featureConfig.CurrentValue.AreDedicatedServersEnabled;
        return Task.CompletedTask;
    }

    private bool OnGroupFilter(IGrouping<IConnectionTargetGroupKey, IConnectionTarget> group, string filter)
    {
        // With a blank filter the group passes whenever it is enabled, even if `Source` is empty.
        // Otherwise at least one dedicated server in `Source` must match the text under the same
        // rules as `OnItemFilter`.
        return _groupingKey.IsEnabled
            && group is DedicatedServersGroup
            && (filter.IsNullOrWhiteSpace() || (!filter.IsNullOrWhiteSpace() && Source.OfType<DedicatedServer>().Any(x => OnItemFilter(x, filter))));
    }

    private bool OnItemFilter(IConnectionTarget item, string filter)
    {
        if (item is not DedicatedServer dedicatedServer)
        {
            return false;
        }

        // `&&` binds tighter than `||`, so the translation searches count only when translation is
        // enabled. The server name is tested only if the filter holds a digit: "12" can match a
        // name, but "us" never tests it.
        return dedicatedServer.CountryName.ContainsIgnoringCase(filter)
            || dedicatedServer.CityName.ContainsIgnoringCase(filter)
            || ((filter.Any(char.IsDigit) && dedicatedServer.Name.ContainsIgnoringCase(filter)))
            || dedicatedServer.CountryCode.ContainsIgnoringCase(filter)
            || _countryAliasProvider.HasMatchingAlias(dedicatedServer.CountryCode, filter)
            || IsTranslationEnabled
            && (
                _locationNameSearch.MatchesCountry(dedicatedServer.CountryCode, filter)
                || _locationNameSearch.MatchesCity(dedicatedServer.CityCode, filter)
            );
    }

    /// <summary>
    /// Returns true once the request is published, not when a connection is made. Non-dedicated
    /// items and servers missing from the user's data yield false.
    /// </summary>
    public Task<bool> Connect(IConnectionTarget item, ConnectionSource source, bool isSearch = true)
    {
        if (item is not DedicatedServer dedicatedServerConnectionTarget)
        {
            return Task.FromResult(false);
        }

        // The contract object is looked up again, comparing `Uuid` case-insensitively, because the
        // mappers need the contract and not the view item.
        var dedicatedServer = _currentUser.DedicatedServers.FirstOrDefault(x =>
            x.Uuid.Equals(dedicatedServerConnectionTarget.Uuid, StringComparison.OrdinalIgnoreCase)
        );

        if (dedicatedServer is null)
        {
            _logger.LogError(
                $"Can't connect to dedicated server {dedicatedServerConnectionTarget.Uuid}, " + "server not found in user data. "
            );
            return Task.FromResult(false);
        }

        ConnectAnalyticsData analyticsData =
            new()
            {
                Origin = ConnectOrigin.SpecialDedicatedServer,
                AnalyticsSource = source.ConnectionSourceToString(),
            };

        var server = ServerDescriptionMapper.MapToServerDescription(dedicatedServer);
        var parameters = UiConnectParametersMapper.MapToUiParameters(server, dedicatedServer.Uuid, analyticsData);

        // Published without waiting for any handler to finish.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(parameters));
        return Task.FromResult(true);
    }

    public bool IsItemSupported(object item)
    {
        // Accepts the group key as well as items, so the overlay can route both headers and rows
        // to this provider.
        return item is DedicatedServer or DedicatedServersGroupKey;
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Marshals the rebuild onto the dispatcher. The returned task is passed to `SafeIgnore`
        // with the logger instead of being awaited.
        _dispatcher.InvokeAsync(RebuildServers).SafeIgnore(_logger);
    }

    private void RebuildServers()
    {
        // Clearing first makes the merge add every server as a new item, carrying the newly
        // translated names, instead of updating existing ones.
        Source.Clear();
        UpdateServers();
    }

    private void UpdateServers()
    {
        // Both sides are keyed by `GetConnectionTargetIdentifier`, so items with the same key are
        // matched and updated through `UpdateConnectionTarget`.
        var settings = new MergeExtensions.MergeSettings<IConnectionTarget, IConnectionTarget, string>(
            x => GetConnectionTargetIdentifier(x),
            x => GetConnectionTargetIdentifier(x),
            x => [x],
            UpdateConnectionTarget
        );

        // With the feature off the merge receives no servers. Only servers flagged
        // `IsConnectableServer` are included, and each is mapped with its display names.
        DedicatedServer[] servers = (
            _featureConfig.CurrentValue.AreDedicatedServersEnabled
                ? _currentUser.DedicatedServers.Where(x => x.IsConnectableServer).ToArray()
                : []
        )
            .Select(MapWithDisplayNames)
            .ToArray();

        Source.MergeFrom(servers, settings);
    }

    private string GetConnectionTargetIdentifier(IConnectionTarget item)
    {
        if (item is DedicatedServer dedicatedServer)
        {
            // For example, `Uuid` "abc" gives "abcDedicatedServer". Any other item is keyed by its
            // type name alone, so two such items of the same type share a key.
            return dedicatedServer.Uuid + nameof(DedicatedServer);
        }

        return item.GetType().Name;
    }

    private void UpdateConnectionTarget(IConnectionTarget source, IConnectionTarget target)
    {
        // Only `Status` and the three display names are copied onto the existing item; every other
        // field keeps the value it had when first added.
        if (source is not DedicatedServer sourceServer || target is not DedicatedServer targetServer)
        {
            return;
        }

        targetServer.Status = sourceServer.Status;
        targetServer.DisplayName = sourceServer.DisplayName;
        targetServer.CountryDisplayName = sourceServer.CountryDisplayName;
        targetServer.CityDisplayName = sourceServer.CityDisplayName;
    }

    private DedicatedServer MapWithDisplayNames(BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers.DedicatedServer contract)
    {
        var server = DedicatedServerMapper.Map(contract);

        // `DisplayName` comes from the formatter applied to the contract's server description. The
        // country and city display names use the translator when translation is enabled and the
        // raw names otherwise.
        server.DisplayName = _serverDisplayNameFormatter.Format(ServerDescriptionMapper.MapToServerDescription(contract));
        server.CountryDisplayName = IsTranslationEnabled
            ? _locationNameTranslator.Country(server.CountryCode, server.CountryName)
            : server.CountryName;
        server.CityDisplayName = IsTranslationEnabled
            ? _locationNameTranslator.City(server.CityCode, server.CityName)
            : server.CityName;

        return server;
    }
}
