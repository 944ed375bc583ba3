/*
 * Maps ten Meshnet invitation events to analytics calls. Each Handle puts a single ButtonClicked
 * or TabOrScreenShown call, with two fixed strings, in a lambda and passes it to the base class
 * Handle together with the incoming cancellation token. The constructor gives the base class a
 * delegate that queries the toggle config's MeshnetEventsEnabled, which ties this handler to the
 * Meshnet event toggle.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Meshnet.Invitation;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    public class MeshnetInvitationAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<MeshnetSendInvitationClicked>,
        IEventHandler<MeshnetInvitationSent>,
        IEventHandler<MeshnetInvitationExpired>,
        IEventHandler<MeshnetInvitationShown>,
        IEventHandler<MeshnetInvitationAccepted>,
        IEventHandler<MeshnetInvitationDeclined>,
        IEventHandler<MeshnetAllowTrafficRoutingClicked>,
        IEventHandler<MeshnetInvitationClicked>,
        IEventHandler<MeshnetInvitationCancelClicked>,
        IEventHandler<MeshnetInvitationPeerAlreadyInMesh>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        /// <summary>
        /// The toggle query is passed as a delegate, not as its result, so it is evaluated each
        /// time the base class calls it, with the token the base class supplies, rather than once
        /// at construction.
        /// </summary>
        public MeshnetInvitationAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics, IFendatoEventToggleConfig fendatoEventToggleConfig) : base(async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        /// <summary>
        /// None of the handlers read the event object's contents; the event type alone selects the
        /// analytics strings.
        /// </summary>
        public async Task Handle(MeshnetSendInvitationClicked notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("invitation_screen", "send_invitation");
            }, cancellationToken);
        }

        /// <summary>
        /// Sent, expired and peer-already-in-mesh are all reported through TabOrScreenShown with
        /// invitation_screen first and differ only in the second string.
        /// </summary>
        public async Task Handle(MeshnetInvitationSent notificatoin, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenShown("invitation_screen", "invitation_sent");
            }, cancellationToken);
        }

        public async Task Handle(MeshnetInvitationExpired notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenShown("invitation_screen", "invitation_no_longer_active");
            }, cancellationToken);
        }

        public async Task Handle(MeshnetInvitationPeerAlreadyInMesh notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenShown("invitation_screen", "peer_already_exist_in_mesh");
            }, cancellationToken);
        }

        /// <summary>
        /// Shown, and the traffic-routing click below, pass an empty first string, whereas the
        /// other handlers pass invitation_screen or join_meshnet.
        /// </summary>
        public async Task Handle(MeshnetInvitationShown notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "join_meshnet");
            }, cancellationToken);
        }

        /// <summary>
        /// Accept and decline both use join_meshnet as first string, which is the second string
        /// that the Shown handler reports.
        /// </summary>
        public async Task Handle(MeshnetInvitationAccepted notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("join_meshnet", "accept");
            }, cancellationToken);
        }

        public async Task Handle(MeshnetInvitationDeclined notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("join_meshnet", "decline");
            }, cancellationToken);
        }

        public async Task Handle(MeshnetAllowTrafficRoutingClicked notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked(string.Empty, "allow_traffic_routing");
            }, cancellationToken);
        }

        /// <summary>
        /// Opening and cancelling an invitation are reported as button clicks under
        /// invitation_screen, alongside the send click.
        /// </summary>
        public async Task Handle(MeshnetInvitationClicked notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("invitation_screen", "meshnet_invitation_view");
            }, cancellationToken);
        }

        public async Task Handle(MeshnetInvitationCancelClicked notification, CancellationToken cancellationToken)
        {
            await base.Handle(() =>
            {
                _bridaLiaAnalytics.ButtonClicked("invitation_screen", "meshnet_invitation_cancel");
            }, cancellationToken);
        }
    }
}
