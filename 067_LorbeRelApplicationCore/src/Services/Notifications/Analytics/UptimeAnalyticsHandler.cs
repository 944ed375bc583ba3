/*
 * Reports application lifecycle milestones to analytics: start and still-running events are
 * recorded as screen views, and a successful start logs the startup duration read from the health
 * statistics provider. Each call is passed as a lambda to the inherited Handle, and the
 * constructor gives the base a delegate that reads the uptime-events toggle.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Infrastructure.AppSessionInfo;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class UptimeAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<ApplicationStarted>,
        IEventHandler<ApplicationIsRunning>,
        IEventHandler<ApplicationSuccessfullyStarted>
    {
        private readonly IBridaLiaAnalytics _analytics;
        /// <summary>
        /// Queried inside the logging lambda of the successful-start handler, not at construction.
        /// </summary>
        private readonly IAppHealthStatisticsProvider _appHealthStatistics;

        public UptimeAnalyticsHandler(
            IBridaLiaAnalytics analytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig,
            IAppHealthStatisticsProvider appHealthStatistics)
            : base(async c => await fendatoEventToggleConfig.UptimeEventsEnabled(c))
        {
            _analytics = analytics;
            _appHealthStatistics = appHealthStatistics;
        }
        /// <summary>
        /// Both lifecycle events log a screen view with an empty first argument and differ only by
        /// name.
        /// </summary>
        public new async Task Handle(ApplicationStarted notification,  CancellationToken cancellationToken) => 
            await base.Handle(() => _analytics.TabOrScreenShown(string.Empty, "app_start"));

        public new async Task Handle(ApplicationIsRunning notification, CancellationToken cancellationToken) => 
            await base.Handle(() => _analytics.TabOrScreenShown(string.Empty, "app_is_running_24"));

        /// <summary>
        /// The metric is the startup time in milliseconds from the statistics provider.
        /// </summary>
        public new async Task Handle(ApplicationSuccessfullyStarted message, CancellationToken cancellationToken) => 
            await base.Handle(() => _analytics.LogInfo("app_startup_ms", _appHealthStatistics.AppStartupTimeInMilliSeconds()));
    }
}
