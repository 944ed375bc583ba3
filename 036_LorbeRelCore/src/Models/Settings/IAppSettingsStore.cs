/*
 * General app settings behind paired asynchronous getters and setters: start-minimized, first-run
 * and pending-disclaimer flags, the culture and its two-letter ISO code, the theme preference and
 * the window placement. Cached returns an AppSettings value synchronously. The two culture values
 * have separate setters, so each is written on its own.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IAppSettingsStore
{
    AppSettings Cached { get; }
    Task<bool> GetStartMinimized();
    Task SetStartMinimized(bool value);
    Task<bool> GetWasAppFirstRun();
    Task SetWasAppFirstRun(bool value);
    Task<bool> GetNewUserDisclaimersPending();
    Task SetNewUserDisclaimersPending(bool value);
    Task<string> GetLocalizationCulture();
    Task SetLocalizationCulture(string value);
    Task<string> GetLocalizationCultureTwoLetterIso();
    Task SetLocalizationCultureTwoLetterIso(string value);
    Task<LorbeRel.Core.Contracts.Enums.AppThemePreference> GetCurrentTheme();
    Task SetCurrentTheme(LorbeRel.Core.Contracts.Enums.AppThemePreference value);
    Task<WindowPlacement> GetWindowPlacement();
    Task SetWindowPlacement(WindowPlacement value);
}
