/*
 * Forwards the three server speed rating notifications from the message queue to the analytics
 * client as one screen event and two button events. The constructor gives the base class a
 * delegate that asks the feature toggle config whether server speed rating events are enabled.
 * Each handler wraps its analytics call in a lambda and passes it, with no cancellation token, to
 * the inherited Handle.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Notifications.ServerSpeedRating;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class ServerSpeedRatingAnalyticsHandler :
        BaseAnalyticsHandler,
        IHandleMessage<ServerSpeedRatingShownNotification>,
        IHandleMessage<ServerSpeedRatingDismissedNotification>,
        IHandleMessage<ServerSpeedRatingRatedNotification>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        public ServerSpeedRatingAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.ServerSpeedRatingEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(ServerSpeedRatingShownNotification a)
        {
            // The first argument to TabOrScreenShown is an empty string, and the second names the
            // server speed rating screen.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "server_speed_rating"), CancellationToken.None);
        }

        public async Task Handle(ServerSpeedRatingDismissedNotification a)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("server_speed_rating", "server_speed_rating_dismiss"), CancellationToken.None);
        }

        public async Task Handle(ServerSpeedRatingRatedNotification @event)
        {
            // The tripled braces give literal braces around the domain, so a domain d yields the
            // label "Rate connection to {d}", and the rating value is passed along.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("server_speed_rating", $"Rate connection to {{{@event.ServerDomain}}}", @event.Rating), CancellationToken.None);
        }
    }
}
