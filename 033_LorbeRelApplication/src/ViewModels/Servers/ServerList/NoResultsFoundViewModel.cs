/*
 * Shows up to ten of the most popular countries as suggestion chips when a server search has no
 * results. The list is loaded once on initialization and cached. Whenever the UI language changes,
 * the chips are rebuilt from that cache, with names translated if the feature is on. Clicking a
 * chip writes the country's display name into the search result view model's Value.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Services.Servers;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Core.Interfaces.Localization;
using LorbeRel.Service.Contracts.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class NoResultsFoundViewModel : Screen
{
    /// <summary>
    /// Bound list rebuilt by RefreshPopularCountries; its items may be translated copies rather
    /// than the cached instances.
    /// </summary>
    public ObservableCollection<CountryIdentity> PopularCountries { get; } = new();
    public IRelayCommand<CountryIdentity> SuggestedChipClicked { get; }

    private readonly ISearchResultViewModel _searchResultViewModel;
    private readonly ICountryIdentitiesProvider _countryIdentitiesProvider;
    private readonly ILocationNameTranslator _locationNameTranslator;
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _featureConfig;

    /// <summary>
    /// Untranslated cache of the top countries. It starts empty, so a language change before
    /// initialization leaves PopularCountries empty.
    /// </summary>
    private CountryIdentity[] _mostPopularCountries = [];

    public NoResultsFoundViewModel(
        ICommandFactory commandFactory,
        ISearchResultViewModel searchResultViewModel,
        ICountryIdentitiesProvider countryIdentitiesProvider,
        ILocationNameTranslator locationNameTranslator,
        IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
        ITranslationProvider translationProvider)
    {
        _searchResultViewModel = searchResultViewModel;
        _countryIdentitiesProvider = countryIdentitiesProvider;
        _locationNameTranslator = locationNameTranslator;
        _featureConfig = featureConfig;
        SuggestedChipClicked = commandFactory.Create<CountryIdentity>(nameof(SuggestedChipClicked), SuggestedChipClickedHandler);
        // Registers the refresh so chip names follow the current language without reloading the
        // popularity list.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Take(10) caps the list at ten; if the provider returns fewer, all of them are kept in
        // popularity order.
        _mostPopularCountries = (await _countryIdentitiesProvider.GetCountriesOrderedByPopularity()).Take(10).ToArray();
        RefreshPopularCountries();

        await base.OnActivateAsync(cancellationToken);
    }

    private void HandleLanguageChanged(object sender, EventArgs e) => RefreshPopularCountries();

    private void RefreshPopularCountries()
    {
        // Each refresh clears the list and re-adds from the untranslated cache, so every
        // translation starts from the original names and never builds on an earlier one.
        PopularCountries.Clear();
        PopularCountries.AddRange(_mostPopularCountries.Select(Translate));
    }

    private CountryIdentity Translate(CountryIdentity country)
    {
        // The config is read through CurrentValue on every call, so toggling the feature takes
        // effect on the next refresh.
        if (!_featureConfig.CurrentValue.IsLocationNameTranslationsEnabled)
        {
            return country;
        }

        // The lookup is keyed by country code with the untranslated Name passed along, while the
        // result is compared against DisplayName below.
        var translatedName = _locationNameTranslator.Country(country.CountryCode, country.Name);
        // Example: if the translator returns null or "", or a name equal to DisplayName, the same
        // instance is returned; otherwise a copy with only DisplayName replaced is returned.
        if (!string.IsNullOrEmpty(translatedName) && translatedName != country.DisplayName)
        {
            return country with { DisplayName = translatedName };
        }

        return country;
    }

    private Task SuggestedChipClickedHandler(CountryIdentity countryIdentity, CancellationToken cancellationToken)
    {
        if (countryIdentity is not null)
        {
            // Uses DisplayName, so clicking a translated chip puts the translated name into the
            // search text.
            _searchResultViewModel.Value = countryIdentity.DisplayName;
        }

        return Task.CompletedTask;
    }
}
