/*
 * Supplies the languages the UI may offer: every LocalizationLanguage enum value except those
 * whose description appears in the disabled list from feature config. The filtered array is built
 * on the first call and then reused.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Extensions;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Localization;

public class LanguageRepository : ILanguageRepository
{
    private readonly IFeatureConfigFacade _featureConfigFacade;

    /// <summary>
    /// Stays null until the first GetAvailableLanguagesAsync completes. After that the same array
    /// is returned, and feature config is not asked again for the life of this instance.
    /// </summary>
    private LocalizationLanguage[]? _languages;

    public LanguageRepository(IFeatureConfigFacade featureConfigFacade)
    {
        _featureConfigFacade = featureConfigFacade;
    }
    
    public async Task<LocalizationLanguage[]> GetAvailableLanguagesAsync()
    {
        return _languages ?? (_languages = await GetFilteredLanguages());
    }

    private async Task<LocalizationLanguage[]> GetFilteredLanguages()
    {
        var languages = Enum.GetValues(typeof(LocalizationLanguage)).Cast<LocalizationLanguage>();
        var disabledLanguages = await _featureConfigFacade.GetDisabledLanguages(CancellationToken.None);

        // Matching uses each value's description rather than its enum name, and ignores case.
        return languages
            .Where(language => !disabledLanguages.ContainsIgnoringCase(language.GetDescription()))
            .ToArray();
    }
}
