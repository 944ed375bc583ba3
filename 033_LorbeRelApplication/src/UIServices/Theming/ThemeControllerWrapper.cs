/*
 * Applies a theme to both UI control libraries and then announces the change, all inside one
 * dispatcher invocation. The returned task is the one that InvokeAsync produces.
 */
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Markup;
using Melranex.UI.Controls.Theming;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using AuroraControlTheme = BrareVan.UI.Aurora.Controls.Theming.Theme;
using AuroraThemesController = BrareVan.UI.Aurora.Controls.Theming.ThemesController;

namespace LorbeRel.Application.UIServices.Theming;

public class ThemeControllerWrapper : IThemeControllerAdapter
{
    private readonly IDispatcher _dispatcher;

    public ThemeControllerWrapper(IDispatcher dispatcher)
    {
        _dispatcher = dispatcher;
    }
    public Task SetTheme(Theme theme) => _dispatcher.InvokeAsync(async () =>
        {
            ThemesController.SetTheme(theme);
            // Aurora gets only light or dark: Dark maps to Dark and every other theme maps to
            // Light.
            AuroraThemesController.SetTheme(theme == Theme.Dark ? AuroraControlTheme.Dark : AuroraControlTheme.Light);
            await ThemeChangedManager.ChangeTheme(theme, CancellationToken.None);
        }
    );
}
