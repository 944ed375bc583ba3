/*
 * Translates four background-process popup events into analytics calls: the two shown events
 * record a screen view and the two click events record a button press. Each handler wraps its
 * single analytics call in a lambda and passes it to the inherited Handle. The constructor gives
 * the base class a delegate that asks the toggle config whether service-failure events are enabled
 * for a given token.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Popups;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class ServiceFailureAnalyticsHandler : BaseAnalyticsHandler,
    IEventHandler<RestartServiceProceedClicked>,
    IEventHandler<RestartServiceShown>,
    IEventHandler<ServicePendingRestartShown>,
    IEventHandler<ServicePendingRestartProceeded>
{
    /// <summary>
    /// Analytics sink used by all four handlers; set once in the constructor.
    /// </summary>
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public ServiceFailureAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c =>
        await fendatoEventToggleConfig.ServiceFailureEventsEnabled(c))
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// The screen is logged with an empty first argument and the same name that the matching click
    /// handler uses as its first argument, so a popup's view and its click share one name.
    /// </summary>
    public new async Task Handle(RestartServiceShown notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "bg_process_not_running"));

    public new async Task Handle(RestartServiceProceedClicked notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.ButtonClicked("bg_process_not_running", "start_process"));

    public new async Task Handle(ServicePendingRestartShown notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "bg_process_needs_to_be_restarted"));

    public new async Task Handle(ServicePendingRestartProceeded notification, CancellationToken cancellationToken) =>
       await base.Handle(() => _bridaLiaAnalytics.ButtonClicked("bg_process_needs_to_be_restarted", "bg_restart_process"));
}
