/*
 * File protection page that owns four child screens, tracks the feature's running state and offers
 * the on/off switch. On activation it logs the screen, fills both category lists, then asks the
 * manager whether protection is started. After that, running-state messages set
 * IsProtectionEnabled. A true state also reloads the scan activity, but only while the page is
 * active. The title is re-announced on every language change until Dispose removes the callback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

/// <summary>
/// File protection page of the threat-protection dashboard: scan activity and settings while the
/// feature runs, the switch and the settings it would apply while it is off.
/// </summary>
public class ThreatProtectionFilesScreenViewModel : Screen, IBreadcrumb, IDisposable,
    IUiEventHandler<FileProtectionRunningStateChanged>
{
    private readonly IFileProtectionManager _fileProtectionManager;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Parent in the breadcrumb trail; it is set from outside, and this class only stores and
    /// announces it.
    /// </summary>
    private IBreadcrumb? _parentCrumb;
    /// <summary>
    /// Backing field for IsProtectionEnabled; in this class it changes only through
    /// ApplyProtectionState.
    /// </summary>
    private bool _isProtectionEnabled;

    public ThreatProtectionFilesScreenEnabledViewModel EnabledScreen { get; }
    public ThreatProtectionFilesScreenDisabledViewModel DisabledScreen { get; }
    public ThreatProtectionFilesScreenSettingsViewModel SettingsScreen { get; }
    public ThreatProtectionFilesScreenDisabledSettingsViewModel DisabledSettingsScreen { get; }

    public ThreatProtectionFilesScreenViewModel(
        IFileProtectionManager fileProtectionManager,
        IThreatProtectionAnalytics analytics,
        ITranslationProvider translationProvider,
        ThreatProtectionFilesScreenEnabledViewModel enabledScreen,
        ThreatProtectionFilesScreenDisabledViewModel disabledScreen,
        ThreatProtectionFilesScreenSettingsViewModel settingsScreen,
        ThreatProtectionFilesScreenDisabledSettingsViewModel disabledSettingsScreen)
    {
        _fileProtectionManager = fileProtectionManager;
        _analytics = analytics;
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        EnabledScreen = enabledScreen;
        DisabledScreen = disabledScreen;
        SettingsScreen = settingsScreen;
        DisabledSettingsScreen = disabledSettingsScreen;

        // The conducted children are activated and deactivated together with this page.
        EnabledScreen.ConductWith(this);
        DisabledScreen.ConductWith(this);
        SettingsScreen.ConductWith(this);
        DisabledSettingsScreen.ConductWith(this);
    }

    /// <summary>
    /// Setting the same parent again raises no notification.
    /// </summary>
    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    public string Title => TranslationKeys.ThreatProtectionAntiMalwareTitle.GetValue();

    public bool IsProtectionEnabled
    {
        get => _isProtectionEnabled;
        set
        {
            if (_isProtectionEnabled == value)
            {
                return;
            }

            _isProtectionEnabled = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Does not set IsProtectionEnabled; the page follows the FileProtectionRunningStateChanged
    /// message instead. The same holds for TurnOff.
    /// </summary>
    public async Task TurnOn()
    {
        await _fileProtectionManager.Start(ThreatProtectionFeatureCallerOrigin.FileProtectionToggle);
    }

    public async Task TurnOff()
    {
        await _fileProtectionManager.Stop(ThreatProtectionFeatureCallerOrigin.FileProtectionToggle);
    }

    /// <summary>
    /// Awaits ApplyProtectionState, so the scan-activity reload finishes before the handler
    /// completes.
    /// </summary>
    public async Task Handle(FileProtectionRunningStateChanged message, CancellationToken cancellationToken)
    {
        // Transitional states keep the page as it is until a settled state arrives.
        switch (message.State)
        {
            // Paused counts as enabled, the same as Running.
            case ThreatProtectionFeatureState.Running:
            case ThreatProtectionFeatureState.Paused:
                await ApplyProtectionState(true);
                break;
            case ThreatProtectionFeatureState.Disabled:
                await ApplyProtectionState(false);
                break;
        }
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Logs the screen with an empty first argument and this page's fixed screen name.
        _analytics.TabOrScreenShowed(string.Empty, "threat_protection_file_protection");

        // Both category lists are filled before the state is read, so whichever view the state
        // selects already has its list.
        await SettingsScreen.SetupCategoriesAsync();
        DisabledSettingsScreen.SetupCategories();
        // Reads the state directly, so the page is correct on activation without waiting for a
        // state message.
        await ApplyProtectionState(await _fileProtectionManager.IsStarted());
    }

    private async Task ApplyProtectionState(bool enabled)
    {
        IsProtectionEnabled = enabled;
        // With protection on, the scan activity reloads only while this page is active; when
        // inactive, only the flag changes.
        if (enabled && IsActive)
        {
            await EnabledScreen.Refresh();
        }
    }

    /// <summary>
    /// Title's getter reads the translation on every call, so announcing the property name is all a
    /// language change needs.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Title));
    }

    /// <summary>
    /// Removes the language callback registered in the constructor.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
