/*
 * Groups the two kill switch settings screens, the general one and the internet one, under one
 * settings tab and gives it a title that follows the language. The constructor makes both child
 * screens conducted by this screen, so they follow its activation, deactivation and closing. It
 * also subscribes to language changes so that bindings re-read Title. Dispose removes that
 * subscription and must run for the handler to be released.
 */
using System;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Settings.KillSwitch;

[SettingsScreen(SettingType.KillSwitch)]
public sealed class KillSwitchSettingsContainerViewModel : Screen, ISettingsBreadcrumb, IAnalyticsReportable, IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private IBreadcrumb _parentCrumb;

    public IBreadcrumb ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public KillSwitchSettingsContainerViewModel(
        KillSwitchSettingsViewModel killSwitchSettings,
        InternetKillSwitchSettingsViewModel internetKillSwitchSettings,
        ITranslationProvider translationProvider)
    {
        KillSwitchSettings = killSwitchSettings;
        InternetKillSwitchSettings = internetKillSwitchSettings;
        _translationProvider = translationProvider;

        KillSwitchSettings.ConductWith(this);
        InternetKillSwitchSettings.ConductWith(this);

        // The handler only raises a change notice for Title, because the getter translates the key
        // on every read.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public KillSwitchSettingsViewModel KillSwitchSettings { get; }

    public InternetKillSwitchSettingsViewModel InternetKillSwitchSettings { get; }

    public string Title
    {
        // There is no backing field, so each read returns the translation for the current
        // language.
        get => TranslationKeys.KillSwitch.GetValue();
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public string AnalyticsItemName => "kill_switch_settings_tab";

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Title));
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
