/*
 * Decides, on user change and on feature config changes, whether to show the feature disclaimer
 * popup or to silently dismiss disclaimers. A first launch sets the new-user pending setting; the
 * next user change then dismisses every enabled disclaimer and clears that setting instead of
 * showing the popup, and the same happens while Leap onboarding is still pending. Otherwise
 * ShowPopup resolves the disclaimers in a fresh scope and opens one modal if any is enabled. An
 * interlocked flag keeps popup checks from overlapping.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.FeatureDisclaimer;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.FeatureConfig;
using IStartupArgumentsAccessor = LorbeRel.Core.Contracts.Interfaces.Startup.IStartupArgumentsAccessor;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;

namespace LorbeRel.Application.UIServices.FeatureDisclaimer;

public sealed class FeatureDisclaimerService :
    IFeatureDisclaimerService,
    IFeatureDisclaimerRequirementUpdater,
    IOnUserChange,
    IEventHandler<AppFirstLaunched>
{
    private readonly ILogger<FeatureDisclaimerService> _logger;
    private readonly IDialogService _dialogService;
    private readonly IAppServiceProvider _appServiceProvider;

    private readonly ICurrentUser _currentUser;
    private readonly IAppSettingsStore _appSettings;
    private readonly IUserOnboardingStateProvider _userOnboardingStateProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly IStartupArgumentsAccessor _startupArgumentsAccessor;

    // Prevents overlapping popup checks from running at the same time.
    private const int PopupIdle = 0;
    private const int PopupInProgress = 1;
    private int _popupState;

    public FeatureDisclaimerService(
        ILogger<FeatureDisclaimerService> logger,
        IDialogService dialogService,
        IAppServiceProvider appServiceProvider,
        ICurrentUser currentUser,
        IAppSettingsStore appSettings,
        IUserOnboardingStateProvider userOnboardingStateProvider,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        IStartupArgumentsAccessor startupArgumentsAccessor)
    {
        _logger = logger;
        _dialogService = dialogService;
        _appServiceProvider = appServiceProvider;
        _currentUser = currentUser;
        _appSettings = appSettings;
        _userOnboardingStateProvider = userOnboardingStateProvider;
        _featureConfig = featureConfig;
        _startupArgumentsAccessor = startupArgumentsAccessor;
    }

    public async Task ShowPopup()
    {
        // Exchange returns the previous state, so only the caller that flips it from idle
        // proceeds. This return sits before the try, so it does not reset the flag that the
        // running call owns.
        if (Interlocked.Exchange(ref _popupState, PopupInProgress) == PopupInProgress)
        {
            _logger.LogDebug("Feature disclaimer popup is already in progress");
            return;
        }

        try
        {
            using var scope = _appServiceProvider.CreateScope();
            // Disclaimers are resolved per call in a new scope. The first enabled one opens the
            // shared host dialog and the loop ends, so several enabled disclaimers still give one
            // modal and none enabled shows nothing.
            foreach (var disclaimer in scope.GetServices<IFeatureDisclaimer>())
            {
                if (disclaimer.IsFeatureEnabled())
                {
                    await _dialogService.ShowModal("ComponentHostDialogViewModel").ConfigureAwait(false);
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to show feature disclaimer popup");
        }
        finally
        {
            // Reset in finally so that an exception or an early return still allows the next popup
            // check.
            Interlocked.Exchange(ref _popupState, PopupIdle);
        }
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        try
        {
            if (!_currentUser.IsLoggedIn())
            {
                _logger.LogInformation("Feature disclaimer popup was skipped due to user not logged in");
                return;
            }

            // For a fresh install or unfinished onboarding, enabled disclaimers are dismissed
            // rather than shown and the pending setting is cleared. Later user changes then fall
            // through to ShowPopup unless onboarding is still pending.
            if (_appSettings.Cached.NewUserDisclaimersPending
                || IsOnboardingPending())
            {
                await DisableFeatureDisclaimers(cancellationToken).ConfigureAwait(false);
                await _appSettings.SetNewUserDisclaimersPending(false).ConfigureAwait(false);
            }
            else
            {
                await ShowPopup().ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to handle feature disclaimer popup on user change");
        }
    }

    public async Task Handle(AppFirstLaunched notification, CancellationToken cancellationToken)
    {
        // Read by the next user change, which dismisses disclaimers instead of showing them.
        await _appSettings.SetNewUserDisclaimersPending(true).ConfigureAwait(false);
    }

    public void HandleWalkthroughRequirementsChanged()
    {
        // The call returns without waiting for the popup; the task is passed to SafeIgnore with
        // the logger.
        ShowPopupAfterConfigChange().SafeIgnore(_logger);
    }

    private async Task ShowPopupAfterConfigChange()
    {
        if (!_currentUser.IsLoggedIn())
        {
            _logger.LogDebug("Feature disclaimer popup after config change was skipped due to user not logged in");
            return;
        }

        // Unlike OnUserChanged, the pending cases only skip here: nothing is dismissed and the
        // pending setting stays set.
        if (_appSettings.Cached.NewUserDisclaimersPending
            || IsOnboardingPending())
        {
            _logger.LogDebug("Feature disclaimer popup after config change was skipped due to pending onboarding");
            return;
        }

        await ShowPopup().ConfigureAwait(false);
    }

    private bool IsOnboardingPending()
    {
        // Onboarding counts as pending only when Leap onboarding is enabled and the current user
        // is not yet onboarded.
        return _featureConfig.CurrentValue.IsLeapOnboardingEnabled && !_userOnboardingStateProvider.IsCurrentUserOnboarded();
    }

    private async Task DisableFeatureDisclaimers(CancellationToken ct)
    {
        using var scope = _appServiceProvider.CreateScope();
        foreach (var disclaimer in scope.GetServices<IFeatureDisclaimer>())
        {
            // A per-item try means one failing disclaimer does not stop the rest from being
            // dismissed, and OnUserChanged still clears the pending setting afterwards.
            try
            {
                if (disclaimer.IsFeatureEnabled())
                {
                    await disclaimer.Dismiss(ct).ConfigureAwait(false);
                    _logger.LogInformation("Feature disclaimer popup '{Disclaimer}' dismissed after install", disclaimer.GetType().Name);
                }
            }
            catch (Exception ex)
            {
                _logger.LogErrorReport(ex, "Failed to dismiss feature disclaimer popup");
            }
        }
    }
}
