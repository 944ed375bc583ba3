/*
 * Runs before the root view is shown. It registers a resx reader for the Translations resource on
 * the singleton translation manager, then chooses the starting language. On the app's first run it
 * follows the device language; otherwise it checks the saved language against the available ones.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Localization;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.UIServices.Localization;

public class LocalizationManagerInitializer : IBeforeDisplayRootView
{
    private readonly ILocalizationManager _localizationManager;
    private readonly IOptionsSnapshot<AppSettings> _options;

    public LocalizationManagerInitializer(
        ILocalizationManager localizationManager,
        IOptionsSnapshot<AppSettings> options)
    {
        _localizationManager = localizationManager;
        _options = options;
    }

    public Task OnBeforeDisplayRootView()
    {
        // TranslationKeys lookups read 023's Translations resource through this reader.
        TranslationManagerProvider.GetSingletonManager().AddReader(
            new ResxTranslationReader(Translations.ResourceManager.BaseName, typeof(Translations).Assembly));
        // The returned task comes straight from the localization manager, so the caller awaits the
        // language change itself.
        return _options.Value.WasAppFirstRun
            ? _localizationManager.SyncAppToUserDeviceLanguage()
            : _localizationManager.SynchronizeSavedLanguageWithAvailableLanguages();
    }
}
