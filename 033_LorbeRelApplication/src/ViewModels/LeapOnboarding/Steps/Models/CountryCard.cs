/*
 * Bindable card for one country in the onboarding location list. It holds the country's identity,
 * flag and cities. It derives a subtitle, an expandable flag and a child list that starts with a
 * fastest-server row. Only IsChecked raises PropertyChanged; every other property is read without
 * notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public class CountryCard : INotifyPropertyChanged
{
    private bool _isChecked;
    private object[]? _children;
    private string? _countryDisplayName;
    public string? CountryCode { get; set; }
    public FlagType Flag { get; set; }
    public string? CountryName { get; set; }
    public string? CountryDisplayName
    {
        // When no display name has been set, the raw country name is shown.
        get => _countryDisplayName ?? CountryName;
        set => _countryDisplayName = value;
    }
    public int? CountryId { get; set; }
    public bool IsVirtual { get; set; }
    public bool IsChecked
    {
        get => this._isChecked;
        set
        {
            if (this._isChecked == value)
            {
                return;
            }
            this._isChecked = value;
            OnPropertyChanged(nameof(IsChecked));
        }
    }
    public string Subtitle => GetSubtitle();
    public CityCard[]? Cities { get; set; }
    /// <summary>
    /// This is false when Cities is null, because the lifted comparison null &gt; 1 is false, and
    /// also for a single city.
    /// </summary>
    public bool IsExpandable => Cities?.Length > 1;
    /// <summary>
    /// The list is built on first read and then cached, so later changes to Cities do not show up
    /// in it. It holds a FastestServerRow for this card followed by each city card.
    /// </summary>
    public IReadOnlyList<object> Children => this._children ??= [
        new FastestServerRow(this),
        ..(Cities ?? [])
    ];

    public IAsyncRelayCommand? OnSelect { get; set; }

    public IAsyncRelayCommand? OnFastedSelect { get; set; }
    public event PropertyChangedEventHandler? PropertyChanged;

    private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null!)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// A null Cities gives an empty subtitle. Three cities give "3 " followed by the translated
    /// cities word. A single city gives its display name, with " - " and the translated
    /// virtual-location text appended when IsVirtual is set.
    /// </summary>
    private string GetSubtitle()
    {
        if (Cities == null)
        {
            return string.Empty;
        }

        if (Cities.Length > 1)
        {
            return $"{Cities.Length} {TranslationKeys.Cities.GetEnumValue()}";
        }

        return IsVirtual ? Cities[0].DisplayName + " - " + TranslationKeys.VirtualLocationsVirtual.GetEnumValue() : Cities[0].DisplayName ?? string.Empty;
    }
}
