/*
 * Sets the app theme and reports the theme currently in use.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.Services.Theming
{
    public interface IThemeManager
    {
        void SetTheme(AppTheme theme);

        AppTheme GetCurrentTheme();
    }
}
