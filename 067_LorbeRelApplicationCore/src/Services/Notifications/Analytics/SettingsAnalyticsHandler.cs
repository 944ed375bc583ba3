/*
 * Records settings-window tab clicks and analytics opt-out clicks, passing each analytics call as
 * a lambda to the inherited Handle; the constructor gives the base a delegate that reads the
 * settings-events toggle.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class SettingsAnalyticsHandler : BaseAnalyticsHandler,
    IHandleMessage<SettingsTabClickedNotification>,
    IEventHandler<UserOptedOutFromAnalytics>
{
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public SettingsAnalyticsHandler(
        IBridaLiaAnalytics bridaLiaAnalytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c =>
        await fendatoEventToggleConfig.SettingsEventsEnabled(c))
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// A null message still produces a call with a null tab name, because arg?.TabName yields null
    /// instead of throwing.
    /// </summary>
    public async Task Handle(SettingsTabClickedNotification? arg) =>
        await Handle(() => _bridaLiaAnalytics.TabOrScreenClicked("settings_window", arg?.TabName));

    public async Task Handle(UserOptedOutFromAnalytics notification, CancellationToken cancellationToken)
    {
        // The screen name comes from the notification's Source, so the same opt-out button is
        // reported under whichever screen raised it.
        await Handle(() => _bridaLiaAnalytics.ButtonClicked(notification.Source, "opt_out"));
    }
}
