/*
 * Records the app's first launch as a screen-shown analytics event named "first_open". Reporting
 * is gated by the app-events toggle, which receives the token the base passes along.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Other;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class AppAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<AppFirstLaunched>
    {
        private readonly IBridaLiaAnalytics _analytics;

        public AppAnalyticsHandler(IBridaLiaAnalytics analytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig)
            : base(async c => await fendatoEventToggleConfig.AppEventsEnabled(c))
        {
            _analytics = analytics;
        }

        public async Task Handle(AppFirstLaunched notification, CancellationToken cancellationToken)
        {
            // The handler's own cancellation token is not passed on, so the toggle check runs with
            // the default token. An empty string goes as the first argument.
            await base.Handle(() => _analytics.TabOrScreenShown(string.Empty, "first_open"));
        }
    }
}
