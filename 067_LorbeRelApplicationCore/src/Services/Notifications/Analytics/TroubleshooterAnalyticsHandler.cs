/*
 * Reports troubleshooter views and button clicks for split tunneling, account and refer-a-friend
 * screens. Every handler builds one analytics call and passes it as a lambda to the inherited
 * Handle; the constructor gives the base a delegate that reads the troubleshooter-events toggle.
 * Most names are fixed strings, but the account troubleshooter takes its screen and button names
 * from the notification.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.ReferAFriend;
using LorbeRel.Core.Models.Notifications.Settings;
using LorbeRel.Application.ViewModels.Settings.ReferAFriend;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics;

public class TroubleshooterAnalyticsHandler : BaseAnalyticsHandler,
    IEventHandler<SplitTunnelingTroubleshooterRestartClicked>,
    IEventHandler<SplitTunnelingGenericTroubleshooterHelpClicked>,
    IEventHandler<SplitTunnelingPcRestartTroubleshooterMoreInfoClicked>,
    IEventHandler<SplitTunnelingGenericTroubleshooterShown>,
    IEventHandler<MyAccountTroubleshooterShown>,
    IEventHandler<MyAccountTroubleshooterButtonClicked>,
    IEventHandler<ReferAFriendTroubleshooterShown>
{
    /// <summary>
    /// Set once in the constructor and read by every handler.
    /// </summary>
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

    public TroubleshooterAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
        IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c =>
        await fendatoEventToggleConfig.TroubleshooterEventsEnabled(c))
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    /// <summary>
    /// Every shown event uses "settings_tab" as the first argument and varies only the screen name.
    /// </summary>
    public new async Task Handle(ReferAFriendTroubleshooterShown notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown("settings_tab", "refer_a_friend_troubleshooter"));

    public new async Task Handle(SplitTunnelingGenericTroubleshooterShown notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown("settings_tab", "split_tunneling_troubleshooter"));

    /// <summary>
    /// Both the screen and the button come from the notification, so nothing here limits their
    /// values.
    /// </summary>
    public new async Task Handle(MyAccountTroubleshooterButtonClicked notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.ButtonClicked(notification.Name, notification.ButtonName));

    public new async Task Handle(MyAccountTroubleshooterShown notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.TabOrScreenShown("settings_tab", notification.Name));

    public new async Task Handle(SplitTunnelingGenericTroubleshooterHelpClicked notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.ButtonClicked("split_tunneling_troubleshooter", "get_help"));

    /// <summary>
    /// Both PC-restart buttons report under "split_tunneling_pc_restart" and differ only by button
    /// name.
    /// </summary>
    public new async Task Handle(SplitTunnelingPcRestartTroubleshooterMoreInfoClicked notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.ButtonClicked("split_tunneling_pc_restart", "more_info"));

    public new async Task Handle(SplitTunnelingTroubleshooterRestartClicked notification, CancellationToken cancellationToken) =>
        await base.Handle(() => _bridaLiaAnalytics.ButtonClicked("split_tunneling_pc_restart", "restart_now"));
}
