/*
 * Sets and reads the app language, lists the available languages, and aligns the saved language
 * with them or with the device language; a second interface localizes URLs.
 */
namespace LorbeRel.Application.UIServices.Localization;

using LorbeRel.Core.Localization;
using System.Threading.Tasks;

public interface ILocalizationManager
{
    Task SetLanguage(LocalizationLanguage language);

    Task<LorbeRel.Core.Localization.LocalizationLanguage> GetCurrentLanguage();

    Task<LorbeRel.Core.Localization.LocalizationLanguage[]> GetAvailableLanguages();

    Task SynchronizeSavedLanguageWithAvailableLanguages();

    Task SyncAppToUserDeviceLanguage();
}

public interface ILocalizedUrlProvider
{
    System.Uri Localize(System.Uri url);
}
