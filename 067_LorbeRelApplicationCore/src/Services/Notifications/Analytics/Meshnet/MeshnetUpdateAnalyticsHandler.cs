/*
 * Reports two Meshnet update events to analytics: the needs-update prompt being shown goes through
 * TabOrScreenShown, and the update-now click goes through ButtonClicked. Each call is wrapped in a
 * lambda passed to the base class Handle, and the constructor gives the base class a delegate
 * querying the toggle config's MeshnetEventsEnabled.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Meshnet.Update;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    public class MeshnetUpdateAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<MeshnetNeedsUpdateShown>,
        IEventHandler<MeshnetUpdateNowClicked>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        public MeshnetUpdateAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(MeshnetNeedsUpdateShown notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                // meshnet_needs_update is the second string here and the first string of the
                // update-now click below, which links the click to this shown event.
                _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen", "meshnet_needs_update");
            }, default);
        }

        public async Task Handle(MeshnetUpdateNowClicked notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("meshnet_needs_update", "update_now");
            }, default);
        }
    }
}
