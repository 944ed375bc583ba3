/*
 * Offers the same set of sort choices for four server groups and keeps their selected marks in
 * step with the sort types held by the comparable provider. Each option carries the shared
 * command. Choosing one applies it through the server list sort view model, re-marks all four
 * lists from the provider and raises SortChanged with the chosen option. UpdateSelectedOptions is
 * public, so the marks can be refreshed after the provider's sort types change outside this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;

public sealed class SpecificLocationSortViewModel : PropertyChangedBase
{
    public ObservableCollection<SortOptionPopoverItem> CountrySortOptions { get; }
    public ObservableCollection<SortOptionPopoverItem> ObfuscatedSortOptions { get; }
    public ObservableCollection<SortOptionPopoverItem> DoubleVpnSortOptions { get; }
    public ObservableCollection<SortOptionPopoverItem> OnionSortOptions { get; }
    public IRelayCommand<SortOptionPopoverItem> SortMenuItemCommand { get; }

    public event EventHandler<SortOptionPopoverItem>? SortChanged;

    private readonly IServerListSearchComparableProvider _comparableProvider;
    private readonly ServerListSortViewModel _serverListSort;

    public SpecificLocationSortViewModel(
        ICommandFactory commandFactory,
        IServerListSearchComparableProvider comparableProvider,
        ServerListSortViewModel serverListSort)
    {
        _comparableProvider = comparableProvider;
        _serverListSort = serverListSort;

        // The command must exist before the option lists are built, because CreateOptions copies
        // SortMenuItemCommand into each item. If the order were reversed, every item would hold
        // null.
        SortMenuItemCommand = commandFactory.Create<SortOptionPopoverItem>(
            nameof(SortMenuItemCommand),
            SelectSortOption);

        CountrySortOptions = CreateOptions(ServerListSortGroup.Country);
        ObfuscatedSortOptions = CreateOptions(ServerListSortGroup.Obfuscated);
        DoubleVpnSortOptions = CreateOptions(ServerListSortGroup.DoubleVpn);
        OnionSortOptions = CreateOptions(ServerListSortGroup.OnionOverVpn);

        // Marks the provider's current choices as soon as the lists exist.
        UpdateSelectedOptions();
    }

    public void UpdateSelectedOptions()
    {
        // Each group reads its own sort type, so different groups can show different selections.
        MarkSelected(CountrySortOptions, _comparableProvider.CountryGroupSortType);
        MarkSelected(ObfuscatedSortOptions, _comparableProvider.ObfuscatedGroupSortType);
        MarkSelected(DoubleVpnSortOptions, _comparableProvider.DoubleVpnGroupSortType);
        MarkSelected(OnionSortOptions, _comparableProvider.OnionOverVpnGroupSortType);
    }

    private ObservableCollection<SortOptionPopoverItem> CreateOptions(ServerListSortGroup group)
    {
        // Each ServerListSortType value becomes one unselected item tagged with the group.
        // GetTextKey throws for any value it does not name, so a new enum value without a key
        // makes this constructor fail.
        return new ObservableCollection<SortOptionPopoverItem>(
            Enum.GetValues<ServerListSortType>()
                .Select(type => new SortOptionPopoverItem
                {
                    Type = type,
                    Group = group,
                    TextKey = GetTextKey(type),
                    IsSelected = false,
                    Command = SortMenuItemCommand
                }));
    }

    private async Task SelectSortOption(
        SortOptionPopoverItem? option,
        CancellationToken cancellationToken)
    {
        if (option is null)
        {
            return;
        }

        // After the sort is applied, every mark is refreshed from the provider instead of only the
        // clicked item being marked.
        await _serverListSort.ApplySortOption(option);

        UpdateSelectedOptions();

        // Raised last, once the marks show the new state.
        SortChanged?.Invoke(this, option);
    }

    private static void MarkSelected(
        IEnumerable<SortOptionPopoverItem> options,
        ServerListSortType selectedType)
    {
        foreach (var option in options)
        {
            // Every item in the group is assigned, which clears the others, so at most one option
            // per group stays selected.
            option.IsSelected = option.Type == selectedType;
        }
    }

    private static TranslationKeys GetTextKey(ServerListSortType type)
    {
        // Only Popularity and AToZ have text keys. Any other value throws
        // ArgumentOutOfRangeException.
        return type switch
        {
            ServerListSortType.Popularity =>
                TranslationKeys.SpecificLocationSortPopularity,
            ServerListSortType.AToZ =>
                TranslationKeys.SpecificLocationSortAToZ,
            _ =>
                throw new ArgumentOutOfRangeException(
                    nameof(type),
                    type,
                    null)
        };
    }
}
