/*
 * Records an analytics screen event when the meshnet onboarding view is shown, handing the
 * recording to the base handler along with a toggle query.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.Meshnet;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class MeshnetAnalyticsHandler : BaseAnalyticsHandler,
        IHandleMessage<MeshnetOnBoardingViewShownMessagingBusEvent>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        /// <summary>
        /// The base class gets an async delegate that asks the toggle config, with the supplied
        /// token, whether meshnet onboarding events are enabled.
        /// </summary>
        public MeshnetAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig) :
            base(async c => await fendatoEventToggleConfig.MeshnetOnBoardingEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(MeshnetOnBoardingViewShownMessagingBusEvent message)
        {
            // A default token can never be cancelled, so nothing here can cancel the wrapped call.
            await Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenClicked(string.Empty, "PrivateNetworkOnBoarding", null);
            }, default(CancellationToken));
        }
    }
}
