/*
 * Supplies, asynchronously, the array of languages the app can use.
 */
namespace LorbeRel.Application.UIServices.Localization
{
    using LorbeRel.Core.Localization;
    using System.Threading.Tasks;

    public interface ILanguageRepository
    {
        Task<LocalizationLanguage[]> GetAvailableLanguagesAsync();
    }
}
