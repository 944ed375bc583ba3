/*
 * Drives the popup for picking a country and then a city within one specialty server group before
 * connecting. Countries is filled once, sorted by name, at construction. Selecting a country
 * refills Cities with only those of its cities that offer the group's type, and clears the city
 * choice. Selections publish interaction events. Connect requests the popup to close and then
 * starts a connection through the one provider that supports the group. Close also resets both
 * selections.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using Melranex.UI.Controls.Collections;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using City = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.City;
using Country = LorbeRel.Application.ViewModels.Dashboard.ServerList.Models.Country;


namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Popups;

public sealed class SpecialtyServerPopupViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionTargetProvider[] _providers;
    private readonly SpecialtyGroup _specialtyGroup;

    public ObservableRangeCollection<IConnectionTarget> Countries { get; } = new();
    public ObservableRangeCollection<IConnectionTarget> Cities { get; } = new();
    public IConnectionTarget FastestCountry { get; } = new Fastest();
    public IConnectionTarget FastestCity { get; } = new Fastest();
    
    public SpecialtyServerPopupViewModel(
        object sender,
        SpecialtyGroup specialtyGroup,
        IEventFacade eventFacade,
        IConnectionTargetProvider[] providers)
    {
        PopupPlacementTarget = sender;
        _specialtyGroup = specialtyGroup;
        _eventFacade = eventFacade;
        _providers = providers;
        CountrySearchPredicate = IsValidSearchedCountry;
        CitySearchPredicate = IsValidSearchedCity;
        PopulateOrderedCountries();
    }

    private Func<object, string, bool>? _countrySearchPredicate;

    public Func<object, string, bool>? CountrySearchPredicate
    {
        get => _countrySearchPredicate;
        set
        {
            if (Equals(_countrySearchPredicate, value))
            {
                return;
            }

            _countrySearchPredicate = value;
            NotifyOfPropertyChange();
        }
    }

    private Func<object, string, bool>? _citySearchPredicate;

    public Func<object, string, bool>? CitySearchPredicate
    {
        get => _citySearchPredicate;
        set
        {
            if (Equals(_citySearchPredicate, value))
            {
                return;
            }

            _citySearchPredicate = value;
            NotifyOfPropertyChange();
        }
    }
    
    private Country? _selectedCountry;

    public Country? SelectedCountry
    {
        get => _selectedCountry;
        set
        {
            if (Equals(_selectedCountry, value))
            {
                return;
            }

            // UpdateSelection runs before the notice, so Cities is refilled and SelectedCity
            // cleared by the time SelectedCountry listeners run.
            _selectedCountry = value;
            OnSelectedCountryChanged();
            NotifyOfPropertyChange();
        }
    }

    private City? _selectedCity;

    public City? SelectedCity
    {
        get => _selectedCity;
        set
        {
            if (Equals(_selectedCity, value))
            {
                return;
            }

            _selectedCity = value;
            OnSelectedCityChanged();
            NotifyOfPropertyChange();
        }
    }

    public object PopupPlacementTarget { get; }

    public ServerGroup SpecialtyGroupType => _specialtyGroup.Type;

    public override string DisplayName => _specialtyGroup.Name;

    public void Connect()
    {
        // Close is requested before the connection starts, the reverse of the dedicated-IP popup's
        // order.
        _ = _eventFacade.PublishAndForget(new CloseServersPopup(), CancellationToken.None);
        // Only the country and city are passed, and either may be null; the server slot is always
        // null here.
        SpecialtyGroupSpecification target = new(_specialtyGroup, SelectedCountry, SelectedCity, null);
        Connect(target).SafeIgnore();
    }

    public void Close()
    {
        _ = _eventFacade.PublishAndForget(new CloseServersPopup(), CancellationToken.None);
        // The city is cleared first. Clearing the country then hits UpdateSelection's null check,
        // so Cities keeps its last contents. SpecialtyServerCountrySelected is still published if
        // a country had been selected.
        SelectedCity = null;
        SelectedCountry = null;
    }

    private void OnSelectedCountryChanged()
    {
        UpdateSelection(SelectedCountry);
        _ = _eventFacade.PublishAndForget(new SpecialtyServerCountrySelected(), CancellationToken.None);
    }

    private void OnSelectedCityChanged()
    {
        if (SelectedCity is not null)
        {
            _ = _eventFacade.PublishAndForget(new SpecialtyServerCitySelected(), CancellationToken.None);
        }
    }

    private void UpdateSelection(Country? selectedCountry)
    {
        // A null country leaves Cities unchanged.
        if (selectedCountry is null)
        {
            return;
        }

        // Keeps cities whose combined server groups include the group's type, sorted by name. For
        // example, with group type T, cities holding [T] and [U] leave only the first.
        Cities.ReplaceRange(
            selectedCountry.Cities.Where(c => c.Types.Contains(_specialtyGroup.Type)).OrderBy(c => c.Name));

        // Forces a new city choice after each country change. If no city was selected, the setter
        // returns early and nothing is raised.
        SelectedCity = null;
    }

    private void PopulateOrderedCountries()
    {
        if (_specialtyGroup.Countries.Count > 0)
        {
            Countries.ReplaceRange(_specialtyGroup.Countries.OrderBy(c => c.Name));
        }
    }

    private async Task Connect(SpecialtyGroupSpecification target)
    {
        // SingleOrDefault throws if several providers support the group. If none does, Connect
        // does nothing.
        IConnectionTargetProvider? provider =
            _providers.SingleOrDefault(x => x.IsItemSupported(target.Group));
        if (provider is not null)
        {
            await provider.Connect(target);
        }
    }

    /// <summary>
    /// Both searches match a name prefix, ignoring case, whereas the dedicated-IP popup matches any
    /// substring. Items of another type never match.
    /// </summary>
    private bool IsValidSearchedCountry(object item, string text) =>
        item is Country country && country.Name.StartsWithIgnoringCase(text);

    private bool IsValidSearchedCity(object item, string text) =>
        item is City city && city.Name.StartsWithIgnoringCase(text);
}
