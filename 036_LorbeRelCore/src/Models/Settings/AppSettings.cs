/*
 * Holds local app preferences (first-run state, start minimized, disclaimers, culture, theme and
 * window placement), bound under the App prefix of the local config key.
 */
using LorbeRel.Core.Contracts.Enums;
using LorbeRel.Core.Contracts.Logging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using System.Diagnostics.CodeAnalysis;
using System.Web;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "App")]
public class AppSettings
{
    public bool WasAppFirstRun { get; set; } = true;
    public bool StartMinimized { get; set; }
    public bool NewUserDisclaimersPending { get; set; }
    public string? LocalizationCulture { get; set; }
    /// <summary>
    /// Builds a new CultureInfo on each read. A null LocalizationCulture makes the constructor
    /// throw ArgumentNullException, and an unknown culture name throws CultureNotFoundException.
    /// </summary>
    public string LocalizationCultureTwoLetterIso => new System.Globalization.CultureInfo(LocalizationCulture).TwoLetterISOLanguageName;
    public AppThemePreference CurrentTheme { get; set; }

    public WindowPlacement WindowPlacement { get; set; } = new();
}
