/*
 * Reports whether apps should use light mode.
 */
namespace LorbeRel.Application.UIServices.Theming
{
    public interface IThemePreferenceProvider
    {
        bool ShouldAppsUseLightMode();
    }
}
