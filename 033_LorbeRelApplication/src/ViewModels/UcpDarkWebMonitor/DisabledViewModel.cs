/*
 * Backs the view shown while the dark web monitor feature is off, with one command that turns it
 * on. A command run keeps IsBusy set for its whole duration and records a user-journey log event
 * and an analytics click. It then asks the manager to enable the feature and forces a state
 * refresh only when enabling reports success. A failed enable is logged and goes no further.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor;

public class DisabledViewModel : Screen
{
    private const string EnableUserJourneyEventName = "EnableDarkWebMonitorClicked";
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ILogger<DisabledViewModel> _logger;

    public DisabledViewModel(ICommandFactory commandFactory,
        IDarkWebMonitorManager darkWebMonitorManager,
        IBridaLiaAnalytics analytics,
        ILogger<DisabledViewModel> logger)
    {
        _darkWebMonitorManager = darkWebMonitorManager;
        _analytics = analytics;
        _logger = logger;
        // The factory passes a cancellation token, which OnDarkWebMonitorToggled accepts but does
        // not forward.
        EnableCommand = commandFactory.Create(nameof(OnDarkWebMonitorToggled), OnDarkWebMonitorToggled);
    }

    public ICommand EnableCommand
    {
        get;
        init
        {
            if (Equals(field, value))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(EnableCommand));
        }
    }

    /// <summary>
    /// Change notification fires only on a real transition, so repeated writes of the same value
    /// stay silent.
    /// </summary>
    public bool IsBusy
    {
        get;
        set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(IsBusy));
        }
    }

    private async Task OnDarkWebMonitorToggled(CancellationToken cancellationToken)
    {
        IsBusy = true;
        try
        {
            // Tracking runs before the enable attempt, so a click is counted whether or not
            // enabling succeeds.
            PublishTrackingEvents();
            await EnableFeature();
        }
        finally
        {
            // Clearing in finally releases the busy state even when EnableFeature throws.
            IsBusy = false;
        }
    }

    private async Task EnableFeature()
    {
        // A false result stops here, so no refresh is requested for a feature that did not turn
        // on.
        if (!await _darkWebMonitorManager.TryEnableFeature())
        {
            _logger.LogError("Failed to enable Dark Web Monitor feature.");
            return;
        }
        await _darkWebMonitorManager.TryForceRefreshState();
    }

    private void PublishTrackingEvents()
    {
        _logger.LogUserJourneyEvent(EnableUserJourneyEventName);
        _analytics.ButtonClicked("DWM_homeScreen", "enable_DWM");
    }
}
