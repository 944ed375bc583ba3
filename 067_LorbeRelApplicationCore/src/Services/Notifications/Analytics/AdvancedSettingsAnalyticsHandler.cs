/*
 * Reports the remote-access option of the advanced settings to analytics: a click on it becomes a
 * button-click event, and showing it becomes a screen-shown event. Each handler only wraps the
 * analytics call in a delegate and hands it to the inherited Handle helper. That helper's base
 * class is built with a check on whether settings events are enabled.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Settings.AdvancedSettings;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class AdvancedSettingsAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<AllowIncomingConnectionsClicked>,
        IEventHandler<AllowIncomingConnectionsShown>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        public AdvancedSettingsAnalyticsHandler(
            IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig) : 
            base(async c => await fendatoEventToggleConfig.SettingsEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(AllowIncomingConnectionsClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("settings_window", "remote_access_enabled");
            }, default(CancellationToken));
        }

        public async Task Handle(AllowIncomingConnectionsShown notification, CancellationToken cancellationToken)
        {
            await Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "settings_remote_access_enabled");
            }, default(CancellationToken));
        }
    }
}
