using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;
using LorbeRel.Shared;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Application.Commands;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ServerListSortViewModel : PropertyChangedBase
{
    private const string SettingsKey = "local";
    private readonly ISettings _settings;

    private readonly IServerListSearchComparableProvider _serverListSearchComparableProvider;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly SearchConnectionTargetGroupedObservableCollection _serverListData;

    public IRelayCommand<SortOptionPopoverItem> SortMenuItemCommand { get; }

    public IRelayCommand<ServerListSortGroup> SortMenuOpenedCommand { get; }
    public ObservableCollection<SortOptionPopoverItem> CountrySortOptions { get; } = new ObservableCollection<SortOptionPopoverItem>();
    public ObservableCollection<SortOptionPopoverItem> ObfuscatedSortOptions { get; } = new ObservableCollection<SortOptionPopoverItem>();
    public ObservableCollection<SortOptionPopoverItem> DoubleVpnSortOptions { get; } = new ObservableCollection<SortOptionPopoverItem>();
    public ObservableCollection<SortOptionPopoverItem> OnionSortOptions { get; } = new ObservableCollection<SortOptionPopoverItem>();

    public ServerListSortViewModel(
        ICommandFactory commandFactory,
        ISettings settings,
        IServerListSearchComparableProvider serverListSearchComparableProvider,
        IBridaLiaAnalytics bridaLiaAnalytics,
        SearchConnectionTargetGroupedObservableCollection serverListData)
    {
        _settings = settings;
        _serverListSearchComparableProvider = serverListSearchComparableProvider;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _serverListData = serverListData;

        SortMenuItemCommand = commandFactory.Create<SortOptionPopoverItem>(nameof(SortMenuItemCommand), SortMenuItemCommandHandler);
        SortMenuOpenedCommand = commandFactory.Create<ServerListSortGroup>(nameof(SortMenuOpenedCommand), SortMenuOpenedCommandHandler);

        // Uses the same local scope and ServerListSort prefix as
        // ServerListSearchComparableProvider, so both read the same keys.
        _settings = settings.Create(SettingsKey, new SettingsPrefix(ServerListSortConfig.SectionKey));
    }

    public async Task InitializeAsync()
    {
        // Every enum value gets an option in each group, so a value without a translation key
        // makes InitializeAsync throw.
        var sortTypes = Enum.GetValues<ServerListSortType>();
        var countrySelectedType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.CountryGroupSortType));
        var obfuscatedSelectedType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.ObfuscatedGroupSortType));
        var doubleVpnSelectedType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.DoubleVpnGroupSortType));
        var onionSelectedType = await _settings.Get<ServerListSortType>(nameof(ServerListSortConfig.OnionOverVpnGroupSortType));

        // The provider is updated and the list re-sorted before the option lists are built. The
        // values come from the same keys that the provider's OnAfterInit reads.
        _serverListSearchComparableProvider.CountryGroupSortType = countrySelectedType;
        _serverListSearchComparableProvider.ObfuscatedGroupSortType = obfuscatedSelectedType;
        _serverListSearchComparableProvider.DoubleVpnGroupSortType = doubleVpnSelectedType;
        _serverListSearchComparableProvider.OnionOverVpnGroupSortType = onionSelectedType;
        _serverListData.Refresh();

        // Each option carries its group so that the shared SortMenuItemCommand knows which sort
        // type to change. Only the stored type starts selected. For example, a stored AToZ marks
        // the AToZ option and leaves Popularity unmarked.
        CountrySortOptions.AddRange(sortTypes.Select(x => new SortOptionPopoverItem
        {
            Type = x,
            TextKey = GetSortMenuItemTranslationKey(x),
            IsSelected = x == countrySelectedType,
            Command = SortMenuItemCommand,
            Group = ServerListSortGroup.Country
        }));

        OnionSortOptions.AddRange(sortTypes.Select(x => new SortOptionPopoverItem
        {
            Type = x,
            TextKey = GetSortMenuItemTranslationKey(x),
            IsSelected = x == onionSelectedType,
            Command = SortMenuItemCommand,
            Group = ServerListSortGroup.OnionOverVpn
        }));

        DoubleVpnSortOptions.AddRange(sortTypes.Select(x => new SortOptionPopoverItem
        {
            Type = x,
            TextKey = GetSortMenuItemTranslationKey(x),
            IsSelected = x == doubleVpnSelectedType,
            Command = SortMenuItemCommand,
            Group = ServerListSortGroup.DoubleVpn
        }));

        ObfuscatedSortOptions.AddRange(sortTypes.Select(x => new SortOptionPopoverItem
        {
            Type = x,
            TextKey = GetSortMenuItemTranslationKey(x),
            IsSelected = x == obfuscatedSelectedType,
            Command = SortMenuItemCommand,
            Group = ServerListSortGroup.Obfuscated
        }));

    }

    /// <summary>
    /// Only Popularity and AToZ have menu labels; any other value throws.
    /// </summary>
    private TranslationKeys GetSortMenuItemTranslationKey(ServerListSortType sortType)
        => sortType switch
        {
            ServerListSortType.Popularity => TranslationKeys.SortByTheBestKey,
            ServerListSortType.AToZ => TranslationKeys.SortByAlphabetKey,
            _ => throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null)
        };

    private async Task SortMenuItemCommandHandler(SortOptionPopoverItem type, CancellationToken cancellationToken)
    {
        // A null command parameter changes nothing and sends no analytics event.
        if (type == null)
        {
            return;
        }

        // The analytics event is sent only after the sort is applied and saved. If ApplySortOption
        // throws, no event is sent.
        await ApplySortOption(type);
        _bridaLiaAnalytics.ButtonClicked("sort_menu", "sort_option", GetSortItemClickedAnalyticsValue(type.Type));
    }

    /// <summary>
    /// Public and free of analytics, so other callers can apply a stored or chosen option directly.
    /// </summary>
    public async Task ApplySortOption(SortOptionPopoverItem type)
    {
        switch (type.Group)
        {
            case ServerListSortGroup.Country:
                _serverListSearchComparableProvider.CountryGroupSortType = type.Type;
                // Refreshing right after the provider changes re-sorts the list with the new key.
                // The write to settings is awaited only afterwards, so the list updates before the
                // choice is saved.
                _serverListData.Refresh();
                await _settings.Write(nameof(ServerListSortConfig.CountryGroupSortType), type.Type);
                // Sets IsSelected on every option in the group, which clears the mark on the
                // previously chosen one.
                CountrySortOptions.ForEach(x => x.IsSelected = x.Type == type.Type);
                break;
            case ServerListSortGroup.DoubleVpn:
                _serverListSearchComparableProvider.DoubleVpnGroupSortType = type.Type;
                _serverListData.Refresh();
                await _settings.Write(nameof(ServerListSortConfig.DoubleVpnGroupSortType), type.Type);
                DoubleVpnSortOptions.ForEach(x => x.IsSelected = x.Type == type.Type);
                break;
            case ServerListSortGroup.Obfuscated:
                _serverListSearchComparableProvider.ObfuscatedGroupSortType = type.Type;
                _serverListData.Refresh();
                await _settings.Write(nameof(ServerListSortConfig.ObfuscatedGroupSortType), type.Type);
                ObfuscatedSortOptions.ForEach(x => x.IsSelected = x.Type == type.Type);
                break;
            case ServerListSortGroup.OnionOverVpn:
                _serverListSearchComparableProvider.OnionOverVpnGroupSortType = type.Type;
                _serverListData.Refresh();
                await _settings.Write(nameof(ServerListSortConfig.OnionOverVpnGroupSortType), type.Type);
                OnionSortOptions.ForEach(x => x.IsSelected = x.Type == type.Type);
                break;
            default:
                // A group outside the four handled ones throws, and nothing is changed or saved.
                throw new ArgumentOutOfRangeException(nameof(type.Group), type.Group, null);
        }
    }

    /// <summary>
    /// Maps the chosen sort type to the value sent with the sort_option click; any other type
    /// throws.
    /// </summary>
    private string GetSortItemClickedAnalyticsValue(ServerListSortType type)
        => type switch
        {
            ServerListSortType.Popularity => "by_popularity",
            ServerListSortType.AToZ => "alphabetically",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };

    private Task SortMenuOpenedCommandHandler(ServerListSortGroup type, CancellationToken cancellationToken)
    {
        // The menu's group selects the parent name of the analytics event; an unknown group throws
        // before anything is sent.
        var parentName = type switch
        {
            ServerListSortGroup.DoubleVpn => "search_double_vpn",
            ServerListSortGroup.Obfuscated => "search_obfuscated",
            ServerListSortGroup.Country => "search_country",
            ServerListSortGroup.OnionOverVpn => "search_onion_over_vpn",
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };
        // The third value is left empty because opening a menu involves no chosen option.
        _bridaLiaAnalytics.ButtonClicked(parentName, "sort", string.Empty);
        return Task.CompletedTask;
    }
}
