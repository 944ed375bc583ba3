/*
 * Runs before the root view is shown and switches the UI language to match the device, but only
 * when the app settings report a first run. OnBeforeDisplayRootView delegates to Consolidate,
 * which checks WasAppFirstRun. It then reads the device language string, logs it, maps it to a
 * LocalizationLanguage value through description attributes and hands that value to the
 * localization manager. On later runs the language is left as it is.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Attributes;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterSingleton]
public class LanguageSettingsConsolidator : IBeforeDisplayRootView
{
    private readonly ILocalizationManager _localizationManager;
    private readonly IUserDeviceSettingsProvider _deviceSettingsProvider;
    private readonly IOptionsSnapshot<AppSettings> _options;
    private readonly ILogger<LanguageSettingsConsolidator> _logger;

    public LanguageSettingsConsolidator(
        ILocalizationManager localizationManager,
        IUserDeviceSettingsProvider deviceSettingsProvider,
        IOptionsSnapshot<AppSettings> options,
        ILogger<LanguageSettingsConsolidator> logger)
    {
        _localizationManager = localizationManager;
        _deviceSettingsProvider = deviceSettingsProvider;
        _options = options;
        _logger = logger;
    }

    private Task ChangeAppLanguageBySystemLanguage()
    {
        string systemLanguage = _deviceSettingsProvider.GetUserDeviceLanguage();
        _logger.LogInformation("Default UI language: {UILanguage}", systemLanguage);

        // The lookup goes by description attribute text, not by enum member names, so the device
        // language string must match a description to select a member.
        LocalizationLanguage localization =
            systemLanguage.GetEnumValueByDescription<LocalizationLanguage, MultiDescriptionAttribute>();

        _localizationManager.SetLanguage(localization);

        return Task.CompletedTask;
    }

    private async Task Consolidate()
    {
        if (_options.Value.WasAppFirstRun)
        {
            await ChangeAppLanguageBySystemLanguage();
        }
    }

    public Task OnBeforeDisplayRootView()
    {
        return Consolidate();
    }
}
