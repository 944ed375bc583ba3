/*
 * Applies a Themes value from the UI controls library.
 */
using Melranex.UI.Controls.Theming;

namespace LorbeRel.Application.Core.Services.Theming
{
    public interface IThemeControllerAdapter
    {
        void SetTheme(Themes theme);
    }
}
