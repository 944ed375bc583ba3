/*
 * Runs the onboarding dialog where the user picks a specific country or city from the
 * speciality-group servers. On first activation the server collection is grouped into country
 * cards, each holding its city cards, and sorted by translated or raw display name; later
 * activations reuse these cards. Each card carries a relay command that leads into
 * SelectSpecificLocation. That method checks just that card, writes a "City, Country" or country
 * label onto the parent's card, records the choice, saves it while onboarding is unfinished, and
 * closes the dialog. Closing with no choice made makes the parent fall back to the fastest server.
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

namespace LorbeRel.Application.ViewModels.OnboardingPromotional.Steps;

public partial class ChooseSpecificLocationViewModel : Screen
{
    /// <summary>
    /// Owner of the specific-location card that receives the subheading, and the target of the
    /// fastest-server fallback when the dialog closes without a choice.
    /// </summary>
    private ConnectionViewModel _parent;
    private IEventFacade _eventFacade;
    private readonly IPreferredLocationPersistedSettings _preferredLocationSettings;
    /// <summary>
    /// Source of all connection targets; only its Server entries in the speciality group become
    /// cards.
    /// </summary>
    private readonly SearchConnectionTargetGroupedObservableCollection _servers;
    private readonly IAppSettingsManager _appSettings;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly LocationNamesResource _locationNamesResource;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;
    private readonly ILogger _logger;
    /// <summary>
    /// Null until first activation; after that the same array is reused, so later activations show
    /// the same cards with their checked state kept.
    /// </summary>
    private CountryCard[]? _countries;
    private string? _selectedCountryCode;
    private string? _selectedCityName;

    public ChooseSpecificLocationViewModel(
        ConnectionViewModel parent,
        IEventFacade eventFacade,
        IPreferredLocationPersistedSettings preferredLocationSettings,
        SearchConnectionTargetGroupedObservableCollection servers,
        IAppSettingsManager appSettings,
        ILocationNameTranslator locationNameTranslator,
        LocationNamesResource locationNamesResource,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ILogger logger)
    {
        _parent = parent;
        _eventFacade = eventFacade;
        _preferredLocationSettings = preferredLocationSettings;
        _servers = servers;
        _appSettings = appSettings;
        _locationNameTranslator = locationNameTranslator;
        _locationNamesResource = locationNamesResource;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    private bool IsTranslationEnabled => _featureConfig.CurrentValue.IsLocationNameTranslationsEnabled;

    /// <summary>
    /// Builds a new culture-aware, case-insensitive comparer from the resource's current culture on
    /// every read, so callers capture it once to sort consistently.
    /// </summary>
    private StringComparer DisplayNameComparer => StringComparer.Create(_locationNamesResource.CurrentCulture, ignoreCase: true);

    public CountryCard[]? Countries
    {
        get => _countries;
        private set
        {
            // Arrays compare by reference here, so only assigning a different array raises the
            // change notification.
            if (Equals(_countries, value))
            {
                return;
            }

            _countries = value;
            NotifyOfPropertyChange(nameof(Countries));
        }
    }

    public bool IsLocationSelected => SelectedCityName != null || SelectedCountryCode != null;

    public string? SelectedCountryCode
    {
        get => _selectedCountryCode;
        private set
        {
            if (string.Equals(_selectedCountryCode, value, StringComparison.Ordinal))
            {
                return;
            }

            _selectedCountryCode = value;
            // IsLocationSelected derives from both selection fields, so each of their setters
            // raises it as well.
            NotifyOfPropertyChange(nameof(IsLocationSelected));
            NotifyOfPropertyChange(nameof(SelectedCountryCode));
        }
    }

    public string? SelectedCityName
    {
        get => _selectedCityName;
        private set
        {
            if (string.Equals(_selectedCityName, value, StringComparison.Ordinal))
            {
                return;
            }

            _selectedCityName = value;
            NotifyOfPropertyChange(nameof(IsLocationSelected));
            NotifyOfPropertyChange(nameof(SelectedCityName));
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Cards are built once, so changes to the server list or the translation switch after the
        // first load do not rebuild them.
        if (Countries is null)
        {
            Countries = LoadSpecificLocations();
        }

        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Screen, "onboarding_connection_specific_location_dialog", "onboarding_connection_screen"), cancellationToken);

        base.OnActivateAsync(cancellationToken);

        return Task.CompletedTask;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "close", "onboarding_connection_specific_location_dialog"), cancellationToken);
        // Closing with neither a country nor a city chosen hands control back to the parent's
        // fastest-server choice; a deactivation that does not close skips this fallback.
        if (!IsLocationSelected && close)
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "close", "onboarding_connection_specific_location_dialog"), cancellationToken);
            await _parent.ChooseFastestServerClicked(cancellationToken);
        }

        await base.OnDeactivateAsync(close, cancellationToken);
    }

    [RelayCommand]
    private async Task ChooseSpecificCountry(CountryCard countryCard, CancellationToken ct) => await SelectSpecificLocation(selectedCountryCard: countryCard);

    /// <summary>
    /// Routes exactly like choosing a country, so a fastest-city pick saves the country with no
    /// city.
    /// </summary>
    [RelayCommand]
    private async Task ChooseFastestCity(CountryCard countryCard, CancellationToken ct) => await SelectSpecificLocation(selectedCountryCard: countryCard);

    [RelayCommand]
    private async Task ChooseSpecificCity(CityCard cityCard, CancellationToken ct) => await SelectSpecificLocation(selectedCityCard: cityCard);

    private CountryCard[] LoadSpecificLocations()
    {
        // Captured once so the city sort and the country sort use the same culture.
        var comparer = DisplayNameComparer;
        // Keeps only Server items in the speciality group and makes one card per country code,
        // taking name, flag, ids and virtual flag from the group's first server. Cities start as
        // one card per server, then DistinctBy keeps the first card for each city Id; servers
        // Berlin, Berlin, Frankfurt with two distinct Ids give two city cards.
        return _servers.Source
            .Where(x => x is Server server && server.Types.Contains(ServerGroup.SpecialityGroup))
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
                    OnCheckedChangedCommand = ChooseSpecificCityCommand,
                })
                .DistinctBy(city => city.Id)
                .OrderBy(city => city.DisplayName, comparer)
                .ToArray(),
            })
            .OrderBy(q => q.CountryDisplayName, comparer)
            .ToArray();
    }

    /// <summary>
    /// The feature switch is read on each call, so cards reflect the config at load time; with it
    /// off, the server's raw country name is shown.
    /// </summary>
    private string GetCountryDisplayName(Server server) => IsTranslationEnabled
        ? _locationNameTranslator.Country(server.CountryCode, server.CountryName)
        : server.CountryName;

    private string GetCityDisplayName(Server server) => IsTranslationEnabled
        ? _locationNameTranslator.City(server.Description?.MetaData.CityCode, server.CityName)
        : server.CityName;

    /// <summary>
    /// Checks only the chosen card, shows it on the parent's card, saves it and closes the dialog.
    /// A city pick also records the country that holds it, for the parent's analytics context.
    /// </summary>
    private async Task SelectSpecificLocation(CountryCard? selectedCountryCard = null, CityCard? selectedCityCard = null)
    {
        // A country pick uses its own card; a city pick looks up the first country whose cities
        // contain that city's Id, so SelectedCountryCode is filled either way.
        var country = selectedCountryCard
            ?? Countries?.FirstOrDefault(c => c.Cities?.Any(city => city.Id == selectedCityCard?.Id) == true);

        // Each flag requires its own card argument, so a country pick leaves every city unchecked
        // and a city pick leaves every country unchecked.
        foreach (var x in Countries ?? [])
        {
            x.IsChecked = selectedCountryCard is not null && x.CountryId == selectedCountryCard.CountryId;
            x.Cities?.ForEach(cityCard => cityCard.IsChecked = selectedCityCard is not null && cityCard.Id == selectedCityCard.Id);
        }

        // Must follow the loop because the subheading is found by reading the IsChecked flags just
        // set.
        UpdateSpecificLocationSubHeading(selectedCountryCard is not null);

        // Set before closing so that the deactivation run by TryCloseAsync sees IsLocationSelected
        // as true and skips the fastest-server fallback.
        SelectedCountryCode = country?.CountryCode;
        SelectedCityName = selectedCityCard?.Name;

        // Only the card that was passed supplies an id: a city pick saves a null country id with
        // the city id, and a country pick saves the country id with a null city id.
        await SaveChosenCountryAndCityInSettings(selectedCountryCard?.CountryId, selectedCityCard?.Id);

        await TryCloseAsync(true);
    }

    private void UpdateSpecificLocationSubHeading(bool isOnlyCountrySelected)
    {
        if (Countries is null)
        {
            _logger.LogWarning("Countries list is null");
            return;
        }

        string? countryDisplayName;
        string? specificLocationSubHeading = null;
        if (isOnlyCountrySelected)
        {
            // Country pick: the label is just the checked country's display name.
            countryDisplayName = Countries.FirstOrDefault(x => x.IsChecked)?.CountryDisplayName;
        }
        else
        {
            var chosenCountry = Countries.FirstOrDefault(x => x.Cities?.Any(y => y.IsChecked) == true);
            countryDisplayName = chosenCountry?.CountryDisplayName;
            // First cannot throw here, because chosenCountry was found by having a checked city;
            // if none matched, the null checks leave both parts null.
            specificLocationSubHeading = chosenCountry?.Cities?.First(q => q.IsChecked).DisplayName;
        }

        // A city pick yields "City, Country", so Lyon in France gives "Lyon, France"; a country
        // pick yields the country name alone, and with nothing checked the label becomes null.
        var countryName = specificLocationSubHeading is null ? countryDisplayName : specificLocationSubHeading + ", " + countryDisplayName;
        _parent.SpecificLocationCard.SpecificLocationSubHeading = countryName;
    }

    private async Task SaveChosenCountryAndCityInSettings(int? countryId, int? cityId)
    {
        // Once onboarding is marked completed, a pick still updates the dialog and the parent's
        // label but is not persisted here.
        if (_appSettings.Get().OnboardingCompleted)
        {
            return;
        }

        await _preferredLocationSettings.SetPreferredLocationQueryAndDisableIsFastestChosenForPreferredLocation(ServerGroup.SpecialityGroup, countryId, cityId);
    }
}
