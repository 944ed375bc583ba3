/*
 * Backs a popup for choosing a country, and optionally a city, within a specialty group and
 * connecting to that choice. Countries are sorted once at construction. Choosing a country refills
 * Cities with that country's cities of the group's type and clears the city choice. Fixed Fastest
 * entries are exposed next to the lists, and selections publish interaction events. Connect closes
 * the popup first and then hands the target to the provider that supports the group.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Collections;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Dashboards.ServerList;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Popups;

public sealed class SpecialtyServerPopupViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly IConnectionTargetProvider[] _providers;
    private readonly SpecialtyGroup _specialtyGroup;
    private readonly ConnectionSource _source;

    /// <summary>
    /// Typed as IConnectionTarget and filled with the group's countries, sorted by name, in the
    /// constructor.
    /// </summary>
    public ObservableRangeCollection<IConnectionTarget> Countries { get; } =
        new ObservableRangeCollection<IConnectionTarget>();

    /// <summary>
    /// Refilled on each country selection and cleared when the country becomes null.
    /// </summary>
    public ObservableRangeCollection<IConnectionTarget> Cities { get; } =
        new ObservableRangeCollection<IConnectionTarget>();

    /// <summary>
    /// A Fastest instance is created once per view model, and nothing here reassigns it.
    /// </summary>
    public IConnectionTarget FastestCountry { get; } = new Fastest();

    public IConnectionTarget FastestCity { get; } = new Fastest();

    public SpecialtyServerPopupViewModel(
        object sender,
        SpecialtyGroup specialtyGroup,
        IEventFacade eventFacade,
        IConnectionTargetProvider[] providers,
        ConnectionSource source)
    {
        PopupPlacementTarget = sender;
        _specialtyGroup = specialtyGroup;
        _eventFacade = eventFacade;
        _providers = providers;
        _source = source;
        CountrySearchPredicate = IsValidSearchedCountry;
        CitySearchPredicate = IsValidSearchedCity;

        PopulateOrderedCountries();
    }

    public SpecialtyGroup SpecialtyGroup => _specialtyGroup;

    public Func<object, string, bool>? CountrySearchPredicate
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public Func<object, string, bool>? CitySearchPredicate
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange();
        }
    }

    public Country? SelectedCountry
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            // Runs before the notification, so Cities is already refilled and SelectedCity reset
            // by the time listeners see the new country.
            OnSelectedCountryChanged();
            NotifyOfPropertyChange();
        }
    }

    public City? SelectedCity
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            OnSelectedCityChanged();
            NotifyOfPropertyChange();
        }
    }

    public object PopupPlacementTarget { get; }

    public override string DisplayName => _specialtyGroup.Name.GetEnumValue();

    public void Connect()
    {
        // The close event is published before the connection starts, and the connection task is
        // not awaited.
        _eventFacade.PublishAndForget(new CloseServersPopup());
        // Server is always null; country and city are passed through as selected, and either may
        // be null.
        var targetSpecification = new SpecialtyGroupSpecification(_specialtyGroup, SelectedCountry, SelectedCity, server: null);
        Connect(targetSpecification).SafeIgnore();
    }

    public void Close()
    {
        _eventFacade.PublishAndForget(new CloseServersPopup());
        // Clearing the city first publishes no event. Clearing the country then empties Cities and
        // publishes SpecialtyServerCountrySelected, but only if a country had been chosen.
        SelectedCity = null;
        SelectedCountry = null;
    }

    private void OnSelectedCountryChanged()
    {
        UpdateSelection(SelectedCountry);
        _eventFacade.PublishAndForget(new SpecialtyServerCountrySelected());
    }

    private void OnSelectedCityChanged()
    {
        if (SelectedCity != null)
        {
            _eventFacade.PublishAndForget(new SpecialtyServerCitySelected());
        }
    }

    private void UpdateSelection(Country? selectedCountry)
    {
        if (selectedCountry == null)
        {
            Cities.Clear();
            return;
        }

        // Keeps only cities whose types include the group's type, sorted by name. A country whose
        // cities all carry other types yields an empty list.
        Cities.ReplaceRange(selectedCountry.Cities
            .Where(c => c.Types.Contains(_specialtyGroup.Type))
            .OrderBy(c => c.Name));

        // Reset after refilling so that a city from the previous country is not left selected; no
        // city event follows, because the new value is null.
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
        // SingleOrDefault throws when more than one provider claims the group; when none does,
        // Connect does nothing.
        var connectionTargetProvider = _providers.SingleOrDefault(x => x.IsItemSupported(target.Group));
        if (connectionTargetProvider != null)
        {
            await connectionTargetProvider.Connect(target, _source, false);
        }
    }

    private bool IsValidSearchedCountry(object item, string text) => item is Country country
                                                                     && country.Name.StartsWithIgnoringCase(text);

    /// <summary>
    /// Both searches are case-insensitive name-prefix matches, and items of any other type never
    /// match.
    /// </summary>
    private bool IsValidSearchedCity(object item, string text) => item is City city
                                                                  && city.Name.StartsWithIgnoringCase(text);
}
