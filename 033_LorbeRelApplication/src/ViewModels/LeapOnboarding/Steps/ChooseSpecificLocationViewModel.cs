/*
 * Drives an onboarding dialog that lists the countries and cities offering specialty servers and
 * records the user's pick. On activation it builds CountryCard and CityCard arrays once from the
 * shared server collection, wiring each card to the relay commands generated from the Choose
 * methods. Every command funnels into SelectSpecificLocation, which marks the chosen card, writes
 * a subheading onto the parent's location card, saves the choice to preferred-location settings
 * while onboarding is unfinished, exposes the code and city name, then closes the dialog. Closing
 * with nothing chosen makes the parent take its fastest-server path instead.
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
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps;

public partial class ChooseSpecificLocationViewModel(
    ConnectionViewModel parent,
    IEventFacade eventFacade,
    IPreferredLocationPersistedSettings preferredLocationSettings,
    SearchConnectionTargetGroupedObservableCollection servers,
    IAppSettingsManager appSettings,
    ILocationNameTranslator locationNameTranslator,
    LocationNamesResource locationNamesResource,
    IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
    ILogger logger) : Screen
{
    private ConnectionViewModel _parent = parent;
    private IEventFacade _eventFacade = eventFacade;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings = preferredLocationSettings;
    private readonly SearchConnectionTargetGroupedObservableCollection _servers = servers;
    private readonly IAppSettingsManager _appSettings = appSettings;
    private readonly ILocationNameTranslator _locationNameTranslator = locationNameTranslator;
    private readonly LocationNamesResource _locationNamesResource = locationNamesResource;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig = featureConfig;
    private readonly ILogger _logger = logger;

    /// <summary>
    /// Read from the options monitor on every call, so a changed configuration takes effect the
    /// next time names are built.
    /// </summary>
    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;
    /// <summary>
    /// Created on each access from the current culture with case ignored, so sorting follows the
    /// language active when the list is loaded.
    /// </summary>
    private StringComparer DisplayNameComparer =>
        StringComparer.Create(_locationNamesResource.CurrentCulture, true);

    /// <summary>
    /// Assigned once by OnActivateAsync; the setter compares with Equals, which for arrays is
    /// reference identity, so only a new array raises a change.
    /// </summary>
    public CountryCard[]? Countries
    {
        get;
        private set
        {
            if (Equals(field, value)) return;
            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// True when either a country code or a city name is set; both setters raise a change for this
    /// property as well as their own.
    /// </summary>
    public bool IsLocationSelected => SelectedCityName != null || SelectedCountryCode != null;

    public string? SelectedCountryCode
    {
        get;
        private set
        {
            if (String.Equals(field, value, StringComparison.Ordinal)) return;
            field = value;
            NotifyOfPropertyChange(nameof(IsLocationSelected));
            NotifyOfPropertyChange();
        }
    }

    public string? SelectedCityName
    {
        get;
        private set
        {
            if (String.Equals(field, value, StringComparison.Ordinal)) return;
            field = value;
            NotifyOfPropertyChange(nameof(IsLocationSelected));
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The ??= keeps the first built list across reactivations, so the same card objects, with
        // their checked state, are shown again on reopening.
        Countries ??= LoadSpecificLocations();
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Component, "onboarding_connection_specific_location_dialog",
                "onboarding_connection_screen"), cancellationToken);
        base.OnActivateAsync(cancellationToken);
        return Task.CompletedTask;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(
            new AnalyticsEvent(UIAnalyticItemType.Button, "close", "onboarding_connection_specific_location_dialog"),
            cancellationToken);

        // Only a close with nothing chosen falls back to the parent's fastest-server path; a
        // deactivation that is not a close leaves the choice open.
        if (!IsLocationSelected && close)
        {
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(UIAnalyticItemType.Button, "close", "onboarding_connection_specific_location_dialog"),
                cancellationToken);
            await _parent.ChooseFastestServerClicked(cancellationToken);
        }

        await base.OnDeactivateAsync(close, cancellationToken);
    }

    [RelayCommand]
    private async Task ChooseSpecificCountry(CountryCard countryCard, CancellationToken ct)
    {
        await SelectSpecificLocation(countryCard);
    }

    [RelayCommand]
    private async Task ChooseFastestCity(CountryCard countryCard, CancellationToken ct)
    {
        // Handled exactly like choosing the country: the card goes in as the country, so no city
        // is checked and the subheading shows only the country name.
        await SelectSpecificLocation(countryCard);
    }

    [RelayCommand]
    private async Task ChooseSpecificCity(CityCard cityCard, CancellationToken ct)
    {
        // Only the city is passed, so the country is found later by searching which CountryCard
        // holds a city with this Id.
        await SelectSpecificLocation(selectedCityCard: cityCard);
    }

    /// <summary>
    /// Keeps only Server entries whose Types include Specialty, groups them by country code and
    /// takes the country fields from the first server of each group. Cities come from every server
    /// in the group and are deduplicated by Id, so three servers sharing city Id 42 yield one
    /// CityCard; both levels are then sorted by display name with DisplayNameComparer.
    /// </summary>
    private CountryCard[] LoadSpecificLocations()
    {
        var comparer = DisplayNameComparer;
        return _servers
            .Source
            .Where(x => x is Server server && server.Types.Contains(ServerGroup.Specialty))
            .Cast<Server>()
            .GroupBy(q => q.CountryCode)
            .Select(q => new CountryCard
            {
                CountryCode = q.Key,
                Flag = q.Key.GetValueFromDescription<FlagType>(),
                CountryName = q.First().CountryName,
                CountryDisplayName = GetCountryDisplayName(q.First()),
                CountryId = q.First().Description?.MetaData.CountryId,
                IsVirtual = q.First().IsVirtual,
                OnSelect = ChooseSpecificCountryCommand,
                OnFastedSelect = ChooseFastestCityCommand,
                Cities = q.Select(x => new CityCard
                    {
                        Name = x.CityName,
                        DisplayName = GetCityDisplayName(x),
                        Id = x.Description?.MetaData.CityId,
                        OnCheckedChangedCommand = ChooseSpecificCityCommand
                    }).DistinctBy(city => city.Id)
                    .OrderBy(city => city.DisplayName, comparer)
                    .ToArray()
            }).OrderBy(q => q.CountryDisplayName, comparer).ToArray();
    }

    private string GetCountryDisplayName(Server server)
    {
        // With translation off the raw server name is shown; otherwise the translator receives the
        // country code and the raw name.
        if (!IsTranslationEnabled)
        {
            return server.CountryName;
        }

        return _locationNameTranslator.Country(server.CountryCode, server.CountryName);
    }

    private string GetCityDisplayName(Server server)
    {
        if (!IsTranslationEnabled)
        {
            return server.CityName;
        }

        // The city code comes from server metadata and is null when Description is missing; the
        // raw city name is passed alongside it.
        return _locationNameTranslator.City(server.Description?.MetaData.CityCode, server.CityName);
    }

    private async Task SelectSpecificLocation(CountryCard? selectedCountryCard = null, CityCard? selectedCityCard = null)
    {
        // Holds the country card that contains the selected city, used below to derive the country
        // code when only a city was picked.
        var city = Countries?.FirstOrDefault(country => country.Cities?.Any(city => city.Id == selectedCityCard?.Id) == true);

        var isOnlyCountrySelected = selectedCountryCard != null;

        // Relies on Countries having been built at activation; every country and city card is
        // reassigned on each selection, so a previous pick is unchecked when a new one is checked.
        foreach (var x in Countries!)
        {
            x.IsChecked = x.CountryId == selectedCountryCard?.CountryId;
            x.Cities?.ForEach(cityCard => cityCard.IsChecked = cityCard.Id == (selectedCityCard?.Id));
        }

        // Runs after the loop because the subheading is derived from the IsChecked flags just set.
        UpdateSpecificLocationSubHeading(isOnlyCountrySelected);

        await SaveChosenCountryAndCityInSettings(selectedCountryCard?.CountryId, selectedCityCard?.Id);

        // The parent reads the chosen country and city after the dialog closes.
        SelectedCountryCode = (selectedCountryCard ?? city)?.CountryCode;
        SelectedCityName = selectedCityCard?.Name;

        // Closing this screen with close set to true runs OnDeactivateAsync, which sees the choice
        // saved above and so does not fall back to the fastest server. The parent opened this
        // screen as a dialog, so it closes itself.
        await TryCloseAsync(true);
    }

    private void UpdateSpecificLocationSubHeading(bool isOnlyCountrySelected)
    {
        if (Countries == null)
        {
            _logger.LogWarning("Countries list is null");
            return;
        }

        var country = isOnlyCountrySelected
            ? Countries.FirstOrDefault(x => x.IsChecked)?.CountryDisplayName
            : Countries.FirstOrDefault(x => x.Cities?.Any(y => y.IsChecked) == true)?.CountryDisplayName;

        // First cannot fail here, because the country was found by having a checked city.
        var city = isOnlyCountrySelected
            ? null
            : Countries.FirstOrDefault(x => x.Cities?.Any(y => y.IsChecked) == true)
                ?.Cities?.First(q => q.IsChecked)
                .DisplayName;

        // Picking the city card Lyon under France leaves isOnlyCountrySelected false, so country
        // is France, city is Lyon and the subheading becomes "Lyon, France"; picking the France
        // country card gives just "France".
        var subheading = city == null
            ? country
            : $"{city}, {country}";

        _parent.SpecificLocationCard.SpecificLocationSubHeading = subheading;
    }

    private async Task SaveChosenCountryAndCityInSettings(int? countryId, int? cityId)
    {
        // Once onboarding is completed nothing is persisted, and only the in-memory selection and
        // subheading change.
        if (_appSettings.Get().OnboardingCompleted) return;
        // Stores the ids under the Specialty group; a null cityId, as when a country card is
        // chosen, is passed through as is.
        await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(
            ServerGroup.Specialty,
            countryId,
            cityId,
            null);
    }
}
