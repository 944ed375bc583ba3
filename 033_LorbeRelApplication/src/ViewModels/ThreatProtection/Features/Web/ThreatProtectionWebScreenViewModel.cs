/*
 * Web protection page that owns four child screens, tracks the feature's running state and offers
 * the on/off switch. State changes are applied synchronously. This page drives the enabled child's
 * refresh timer: UpdateScreen runs when protection is on while the page is active, and
 * DisableTimer runs when protection turns off while shown or when the page deactivates. Activation
 * applies the manager's current state first, then loads the allowed categories and checks feature
 * availability.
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

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;

/// <summary>
/// Web protection page of the threat-protection dashboard: the referrer tabs and settings while the
/// feature runs, the help links and the offered settings while it is off.
/// </summary>
public class ThreatProtectionWebScreenViewModel : Screen, IBreadcrumb, IDisposable,
    IUiEventHandler<WebProtectionRunningStateChanged>
{
    private readonly IWebProtectionManager _webProtectionManager;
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

    public ThreatProtectionWebScreenEnabledViewModel EnabledScreen { get; }
    public ThreatProtectionWebScreenDisabledViewModel DisabledScreen { get; }
    public ThreatProtectionWebScreenSettingsViewModel SettingsScreen { get; }
    public ThreatProtectionWebScreenDisabledSettingsViewModel DisabledSettingsScreen { get; }

    public ThreatProtectionWebScreenViewModel(
        IWebProtectionManager webProtectionManager,
        IThreatProtectionAnalytics analytics,
        ITranslationProvider translationProvider,
        ThreatProtectionWebScreenEnabledViewModel enabledScreen,
        ThreatProtectionWebScreenDisabledViewModel disabledScreen,
        ThreatProtectionWebScreenSettingsViewModel settingsScreen,
        ThreatProtectionWebScreenDisabledSettingsViewModel disabledSettingsScreen)
    {
        _webProtectionManager = webProtectionManager;
        _analytics = analytics;
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        EnabledScreen = enabledScreen;
        DisabledScreen = disabledScreen;
        SettingsScreen = settingsScreen;
        DisabledSettingsScreen = disabledSettingsScreen;

        // The conducted children are activated and deactivated together with this page, including
        // on the base deactivation in OnDeactivateAsync.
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

    public string Title => TranslationKeys.ThreatProtectionAdAndTrackerBlockerTitle.GetValue();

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
    /// Passes true as the first argument along with the toggle origin. IsProtectionEnabled is not
    /// set here; it follows the WebProtectionRunningStateChanged message, and the same holds for
    /// TurnOff.
    /// </summary>
    public async Task TurnOn()
    {
        await _webProtectionManager.Start(true, ThreatProtectionFeatureCallerOrigin.WebProtectionToggle);
    }

    public async Task TurnOff()
    {
        await _webProtectionManager.Stop(ThreatProtectionFeatureCallerOrigin.WebProtectionToggle);
    }

    /// <summary>
    /// ApplyProtectionState does not await anything, so this handler returns an already completed
    /// task.
    /// </summary>
    public Task Handle(WebProtectionRunningStateChanged message, CancellationToken cancellationToken)
    {
        // Transitional states keep the page as it is until a settled state arrives.
        switch (message.State)
        {
            // Paused counts as enabled, the same as Running.
            case ThreatProtectionFeatureState.Running:
            case ThreatProtectionFeatureState.Paused:
                ApplyProtectionState(true);
                break;
            case ThreatProtectionFeatureState.Disabled:
                ApplyProtectionState(false);
                break;
        }

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Logs the screen with an empty first argument and this page's fixed screen name.
        _analytics.TabOrScreenShowed(string.Empty, "threat_protection_web_protection");

        // The state is applied before the two settings loads, so the enabled view is updated
        // without waiting for them.
        ApplyProtectionState(await _webProtectionManager.IsStarted());
        await SettingsScreen.SetupAllowedCategoriesAsync();
        await DisabledSettingsScreen.CheckFeaturesAvailabilities();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // The blocked-referrers refresh runs only while the page is shown.
        EnabledScreen.DisableTimer();
        // The timer is stopped before the base deactivation, which also deactivates the conducted
        // children.
        await base.OnDeactivateAsync(close, cancellationToken);
    }

    private void ApplyProtectionState(bool enabled)
    {
        IsProtectionEnabled = enabled;
        // While the page is inactive, only the flag is stored and the timer is neither started nor
        // stopped. OnActivateAsync applies the manager's state again when the page returns.
        if (!IsActive)
        {
            return;
        }

        if (enabled)
        {
            EnabledScreen.UpdateScreen();
        }
        else
        {
            // Turning protection off while the page is shown stops the refresh, the same as
            // leaving the page does.
            EnabledScreen.DisableTimer();
        }
    }

    /// <summary>
    /// Title's getter reads the translation on every call, so announcing the property name is
    /// enough.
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
