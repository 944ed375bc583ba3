/*
 * Turns app-deprecation screen events into analytics calls. The constructor gives
 * BaseAnalyticsHandler a delegate that awaits DeprecationEventsEnabled. Each Handle wraps its
 * single analytics call in base.Handle and passes the token along. A shown view reports the screen
 * "app_deprecated" with an empty first argument, and a button click reports
 * "screen_app_deprecated" with the button mapped to a fixed name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Deprecation;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class DeprecationAnalyticsHandler
    : BaseAnalyticsHandler,
        IEventHandler<DeprecatedViewShown>,
        IEventHandler<DeprecatedViewButtonClicked>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public DeprecationAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.DeprecationEventsEnabled(c))
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    public async Task Handle(DeprecatedViewShown notification, CancellationToken token) => await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "app_deprecated"), token);

    public async Task Handle(DeprecatedViewButtonClicked @event, CancellationToken token) => await base.Handle(
        () => _bridaLiaAnalytics.ButtonClicked("screen_app_deprecated", GetDeprecatedButtonAnalyticsName(@event.ButtonName)),
        token);

    /// <summary>
    /// Maps the three known button types to fixed analytics names. Any other value, such as an
    /// undefined number cast to the enum, throws ArgumentOutOfRangeException inside the action
    /// handed to base.Handle.
    /// </summary>
    private static string GetDeprecatedButtonAnalyticsName(DeprecatedViewButtonType buttonType)
    {
        switch (buttonType)
        {
            case DeprecatedViewButtonType.Download:
                return "download";
            case DeprecatedViewButtonType.RemindMeLater:
                return "remind_later";
            case DeprecatedViewButtonType.Update:
                return "update";
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
