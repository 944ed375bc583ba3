using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.UI.Controls.Theming;

namespace Melranex.UI.Controls.Markup;

/// <summary>
/// Announces a theme change to the theme-aware markup: every subscriber of ThemeChanged runs, in
/// turn, before ChangeTheme completes.
/// </summary>
public static class ThemeChangedManager
{
    public static event Func<Theme, CancellationToken, Task>? ThemeChanged;

    public static async Task ChangeTheme(Theme theme, CancellationToken cancellationToken)
    {
        foreach (var handler in ThemeChanged?.GetInvocationList() ?? Array.Empty<Delegate>())
        {
            cancellationToken.ThrowIfCancellationRequested();
            await ((Func<Theme, CancellationToken, Task>)handler)(theme, cancellationToken);
        }
    }
}
