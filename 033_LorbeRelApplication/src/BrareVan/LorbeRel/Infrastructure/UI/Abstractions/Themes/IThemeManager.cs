using LorbeRel.Core.Contracts.Enums;
using Melranex.UI.Controls.Theming;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

/// <summary>
/// The user's theme choice and the light or dark theme it resolves to.
/// </summary>
public interface IThemeManager
{
    void SetTheme(AppThemePreference theme);

    AppThemePreference GetThemePreference();

    /// <summary>
    /// The system preference resolved when the user chose to follow it.
    /// </summary>
    Theme GetActiveTheme();
}
