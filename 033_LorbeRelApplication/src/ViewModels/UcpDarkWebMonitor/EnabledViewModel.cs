/*
 * Drives the view for the enabled dark web monitor feature. It conducts one child screen at a
 * time, picking the no-leaks screen for zero unresolved breaches and the leaks screen otherwise,
 * then fills the card text and icon from the manager's summary. The same three resolve steps run
 * on activation and on each DarkWebMonitorStateUpdated notification. Two commands open the
 * settings and asset-management pages through the TrustPass launcher. Each URL is read from remote
 * config at click time, and each command has its own busy flag and is preceded by tracking events.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization.Extensions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor;

public class EnabledViewModel : Conductor<Screen>, 
    IUiEventHandler<DarkWebMonitorStateUpdated>
{
    private const string SettingsUserJourneyEventName = "DarkWebMonitorSettingsButtonClicked";
    private const string AssetManagementUserJourneyEventName = "DarkWebMonitorAssetManagementButtonClicked";

    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly LeaksViewModel _leaksViewModel;
    private readonly NoLeaksViewModel _noLeaksViewModel;
    private readonly ILogger<EnabledViewModel> _logger;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaAnalytics _analytics;

    public EnabledViewModel(IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        LeaksViewModel leaksViewModel,
        NoLeaksViewModel noLeaksViewModel,
        ILogger<EnabledViewModel> logger,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDarkWebMonitorManager darkWebMonitorManager,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory)
    {
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _leaksViewModel = leaksViewModel;
        _noLeaksViewModel = noLeaksViewModel;
        _logger = logger;
        _remoteConfig = remoteConfig;
        _darkWebMonitorManager = darkWebMonitorManager;
        _analytics = analytics;
        GoToSettingsCommand = commandFactory.Create(nameof(OnGoToSettingsClicked), OnGoToSettingsClicked);
        GoToAssetManagementCommand = commandFactory.Create(nameof(OnGoToAssetManagementClicked), OnGoToAssetManagementClicked);
    }

    /// <summary>
    /// The defaults here and on IconType and IconState match the no-pending branch of ResolveIcon,
    /// so the view shows the normal shield until a resolve runs.
    /// </summary>
    public string IconAutomationId
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IconAutomationId));
        }
    } = "DarkWebMonitorAssetManagementIcon";

    public IconTypes IconType
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    } = IconTypes.DarkWebMonitorShield;

    public State IconState
    {
        get;
        set
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IconState));
        }
    } = State.Active;

    public ICommand GoToSettingsCommand
    {
        get;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(GoToSettingsCommand));
        }
    }

    public ICommand GoToAssetManagementCommand
    {
        get;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(GoToAssetManagementCommand));
        }
    }

    /// <summary>
    /// Each button has its own busy flag, so one launch in progress does not mark the other button
    /// busy.
    /// </summary>
    public bool IsSettingsButtonBusy
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsSettingsButtonBusy));
        }
    }

    public bool IsAssetManagementButtonBusy
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsAssetManagementButtonBusy));
        }
    }

    public string ActionNeededAltText
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ActionNeededAltText));
        }
    }

    public string VerifiedEmailsStatus
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(VerifiedEmailsStatus));
        }
    }

    public string PendingEmailsStatus
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(PendingEmailsStatus));
        }
    }

    public async Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        // A missing Summary counts as zero breaches, which selects the no-leaks screen.
        var newBreachesCount = notification.NewState.Summary?.TotalUnresolvedBreaches ?? 0;        
        _logger.LogDebug("Dark Web Monitor breaches count changed. New unresolved breaches total: {count}", newBreachesCount);
        // The child screen comes from the notification's count. The text and icon steps below read
        // the manager's CurrentState instead, so they reflect this update only if the manager
        // already holds the new state.
        await ActivateItemAsync(newBreachesCount == 0 ? _noLeaksViewModel : _leaksViewModel, cancellationToken);
        ResolveVerifiedEmailsStatus(LeaksUpdateEventSource.OnLeakCountChanged);
        ResolvePendingEmailsStatus(LeaksUpdateEventSource.OnLeakCountChanged);
        ResolveIcon(LeaksUpdateEventSource.OnLeakCountChanged);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Base activation runs first, so the conductor is active before its child item is
        // activated.
        await base.OnActivateAsync(cancellationToken);

        // Unlike Handle, this reads the manager's CurrentState. A count of zero or below, or a
        // missing Summary, selects the no-leaks screen.
        var breachesCount = _darkWebMonitorManager.CurrentState.Summary?.TotalUnresolvedBreaches ?? 0;
        await ActivateItemAsync(breachesCount <= 0 ? _noLeaksViewModel : _leaksViewModel, cancellationToken);
        ResolveVerifiedEmailsStatus(LeaksUpdateEventSource.OnActivate);
        ResolvePendingEmailsStatus(LeaksUpdateEventSource.OnActivate);
        ResolveIcon(LeaksUpdateEventSource.OnActivate);
    }

    private async Task OnGoToAssetManagementClicked(CancellationToken token)
    {
        IsAssetManagementButtonBusy = true;
        try
        {
            PublishAssetManagementButtonTrackingEvents();
            // CurrentValue is read on each click, so a changed remote config URL applies without
            // rebuilding the view model.
            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorAssetManagementUrl);
        }
        finally
        {
            // Reset in finally so a launcher exception still frees the button.
            IsAssetManagementButtonBusy = false;
        }
    }

    private void ResolveIcon(LeaksUpdateEventSource source)
    {
        // Any pending verification, even one email, switches the card to the warning icon. For
        // example, 2 pending gives the warning type, Warning state, the pending automation id and
        // the translated alt text.
        var pendingCount = _darkWebMonitorManager.CurrentState.Summary?.VerificationPendingEmails ?? 0;
        if (pendingCount > 0)
        {
            IconType = IconTypes.DarkWebMonitorWarning;
            IconState = State.Warning;
            IconAutomationId = "DarkWebMonitorAssetManagementEmailsPendingIcon";
            ActionNeededAltText = TranslationKeys.DarkWebMonitorCardActionNeededIconAltText.GetEnumValue();
        }
        else
        {
            IconType = IconTypes.DarkWebMonitorShield;
            IconState = State.Active;
            IconAutomationId = "DarkWebMonitorAssetManagementIcon";
            // The alt text is cleared here so a warning description does not linger after the
            // pending emails are verified.
            ActionNeededAltText = string.Empty;
        }

        _logger.LogDebug("Resolved Dark Web Monitor icon status. Type: {count}, state: {IconState}, source: {source}",
            IconType,
            IconState,
            source);
    }

    private void ResolveVerifiedEmailsStatus(LeaksUpdateEventSource source)
    {
        // With a missing Summary the count is 0, which falls to the default arm and leaves the
        // status empty.
        var count = _darkWebMonitorManager.CurrentState.Summary?.MonitoredEmails ?? 0;
        _logger.LogDebug("Resolved verified email(s) status. Count: {count}, source: {source}", count, source);
        // Both non-zero arms use the same format key and differ only in the inserted word. For
        // example, 3 is formatted with 3 and the plural word, 1 is formatted with 1 and the
        // singular word, and 0 or below gives an empty string.
        VerifiedEmailsStatus = count switch
        {
            > 1 => TranslationKeys.DarkWebMonitorCardVerifiedEmailsMultiple.GetEnumFormattedValue(count,
                TranslationKeys.DarkWebMonitorCardActiveverifiedMultipleEmail.GetEnumValue()),
            1 => TranslationKeys.DarkWebMonitorCardVerifiedEmailsMultiple.GetEnumFormattedValue(count,
                TranslationKeys.DarkWebMonitorCardActiveverifiedSingleEmail.GetEnumValue()),
            _ => string.Empty,
        };
    }

    private void ResolvePendingEmailsStatus(LeaksUpdateEventSource source)
    {
        var count = _darkWebMonitorManager.CurrentState.Summary?.VerificationPendingEmails ?? 0;
        _logger.LogDebug("Resolved pending email(s) status. Count: {count}, source: {source}", count, source);
        // Follows the same pattern as the verified status but uses the pending count. For example,
        // 2 gives the plural pending text and 0 gives an empty string.
        PendingEmailsStatus = count switch
        {
            > 1 => TranslationKeys.DarkWebMonitorCardPendingEmailsMultiple.GetEnumFormattedValue(count,
                TranslationKeys.DarkWebMonitorCardActivependingMultipleEmail.GetEnumValue()),
            1 => TranslationKeys.DarkWebMonitorCardPendingEmailsMultiple.GetEnumFormattedValue(count,
                TranslationKeys.DarkWebMonitorCardActivependingSingleEmail.GetEnumValue()),
            _ => string.Empty,
        };
    }

    private async Task OnGoToSettingsClicked(CancellationToken cancellationToken)
    {
        IsSettingsButtonBusy = true;
        try
        {
            PublishSettingsButtonTrackingEvents();
            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
        }
        finally
        {
            IsSettingsButtonBusy = false;
        }
    }

    private void PublishSettingsButtonTrackingEvents()
    {
        _logger.LogUserJourneyEvent(SettingsUserJourneyEventName);
        // The analytics screen and button identifiers are fixed strings, and they differ from the
        // user-journey event name logged above.
        _analytics.ButtonClicked("DWM_homeScreen", "go_to_settings");
    }

    private void PublishAssetManagementButtonTrackingEvents()
    {
        _logger.LogUserJourneyEvent(AssetManagementUserJourneyEventName);
        _analytics.ButtonClicked("DWM_homeScreen", "manage_email");
    }

    /// <summary>
    /// Used only in debug logs, to show whether a resolve was triggered by activation or by a state
    /// notification.
    /// </summary>
    private enum LeaksUpdateEventSource
    {
        OnActivate,
        OnLeakCountChanged
    }
}
