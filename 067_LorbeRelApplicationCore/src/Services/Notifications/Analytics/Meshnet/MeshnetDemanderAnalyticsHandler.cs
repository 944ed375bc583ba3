/*
 * Turns each Meshnet prompt event (shown, confirm clicked, cancel clicked) into exactly one
 * analytics call on _bridaLiaAnalytics, using fixed screen and item strings for each prompt. Every
 * Handle overload wraps that call in a lambda and passes it, with the cancellation token, to the
 * inherited Handle. The base was given a delegate at construction that asks
 * IFendatoEventToggleConfig whether Meshnet events are enabled. Shown events call TabOrScreenShown
 * with a parent name and the prompt name. Click events call ButtonClicked with the prompt name
 * twice and a button label third. Only the three change-protocol-while-mesh-on handlers read the
 * notification, taking their strings from Reconnect.
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.AutoProtocol;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ChangeProtocol;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ReconnectToVpn;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.SpecialityServer;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.TemporaryDisable;
using LorbeRel.Core.Models.Notifications.Meshnet.Demander.ThreatProtection;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    /// <summary>
    /// Seven prompts each get a Shown, a ConfirmClicked and a CancelClicked interface, 21 in all.
    /// Every IEventHandler listed here needs a matching Handle overload below, so a new event type
    /// means adding both.
    /// </summary>
    public class MeshnetDemanderAnalyticsHandler :
        BaseAnalyticsHandler,
        IEventHandler<MeshnetReconnectToVpnShown>,
        IEventHandler<MeshnetReconnectToVpnConfirmClicked>,
        IEventHandler<MeshnetReconnectToVpnCancelClicked>,
        IEventHandler<MeshnetChangeProtocolShown>,
        IEventHandler<MeshnetChangeProtocolConfirmClicked>,
        IEventHandler<MeshnetChangeProtocolCancelClicked>,
        IEventHandler<MeshnetSpecialityServerShown>,
        IEventHandler<MeshnetSpecialityServerConfirmClicked>,
        IEventHandler<MeshnetSpecialityServerCancelClicked>,
        IEventHandler<MeshnetThreatProtectionInfoShown>,
        IEventHandler<MeshnetThreatProtectionConfirmClicked>,
        IEventHandler<MeshnetThreatProtectionCancelClicked>,
        IEventHandler<MeshnetAutoProtocolShown>,
        IEventHandler<MeshnetAutoProtocolConfirmClicked>,
        IEventHandler<MeshnetAutoProtocolCancelClicked>,
        IEventHandler<MeshnetChangeProtocolWhileMeshOnCancelClicked>,
        IEventHandler<MeshnetChangeProtocolWhileMeshOnConfirmClicked>,
        IEventHandler<MeshnetChangeProtocolWhileMeshOnShown>,
        IEventHandler<MeshnetTemporaryDisableShown>,
        IEventHandler<MeshnetTemporaryDisableConfirmClicked>,
        IEventHandler<MeshnetTemporaryDisableCancelClicked>
    {
        /// <summary>
        /// The only state the class keeps. It is read solely inside the lambdas, so no report is
        /// sent unless the base Handle invokes one.
        /// </summary>
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        /// <summary>
        /// The toggle config is not stored. It is captured by the async delegate handed to the
        /// base, so each time the base invokes that delegate, MeshnetEventsEnabled is called again
        /// with the token it receives. No result is cached here.
        /// </summary>
        public MeshnetDemanderAnalyticsHandler(
            IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig)
            : base(async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        /// <summary>
        /// All Shown prompts except the change-protocol-while-mesh-on one report "meshnet_screen"
        /// as the parent name.
        /// </summary>
        public async Task Handle(MeshnetReconnectToVpnShown notification, CancellationToken cancellationToken)
        {
            // The analytics call is wrapped in a lambda so that the base Handle decides whether it
            // runs at all. Calling _bridaLiaAnalytics directly here would skip the toggle
            // check.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_VPN_reconnect_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetReconnectToVpnConfirmClicked notification, CancellationToken cancellationToken)
        {
            // The confirm label "reconnect_and_continue" is also used by the auto protocol prompt,
            // so only the prompt name in the first two arguments tells those two confirms apart.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_VPN_reconnect_demander",
                "meshnet_VPN_reconnect_demander", "reconnect_and_continue"), cancellationToken);
        }

        public async Task Handle(MeshnetReconnectToVpnCancelClicked notification, CancellationToken cancellationToken)
        {
            // Every cancel button reports the label "cancel", except the threat protection one.
            // For these events the prompt name is the only field that differs.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_VPN_reconnect_demander",
                "meshnet_VPN_reconnect_demander", "cancel"), cancellationToken);
        }

        public async Task Handle(MeshnetChangeProtocolShown notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_change_protocol_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetChangeProtocolConfirmClicked notification, CancellationToken cancellationToken)
        {
            // This prompt's confirm is reported as plain "continue", with no reconnect or
            // disconnect prefix.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_change_protocol_demander",
                "meshnet_change_protocol_demander", "continue"), cancellationToken);
        }

        public async Task Handle(MeshnetChangeProtocolCancelClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_change_protocol_demander",
                "meshnet_change_protocol_demander", "cancel"), cancellationToken);
        }

        public async Task Handle(MeshnetSpecialityServerShown notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_specialty_server_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetSpecialityServerConfirmClicked notification, CancellationToken cancellationToken)
        {
            // Confirm here is logged as "disconnect_and_continue". The reported strings spell
            // "specialty", while the event type names use "Speciality", so queries must match the
            // string spelling.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_specialty_server_demander",
                "meshnet_specialty_server_demander", "disconnect_and_continue"), cancellationToken);
        }

        public async Task Handle(MeshnetSpecialityServerCancelClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_specialty_server_demander",
                "meshnet_specialty_server_demander", "cancel"), cancellationToken);
        }

        public async Task Handle(MeshnetThreatProtectionInfoShown notification, CancellationToken cancellationToken)
        {
            // This prompt's name is "meshnet_tp_info", without the "_demander" suffix that every
            // other prompt name in this class carries.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_tp_info"), cancellationToken);
        }

        public async Task Handle(MeshnetThreatProtectionConfirmClicked notification,
            CancellationToken cancellationToken)
        {
            // The confirm label here is "got_it" rather than a continue-style action.
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_tp_info",
                "meshnet_tp_info", "got_it"), cancellationToken);
        }

        public async Task Handle(MeshnetThreatProtectionCancelClicked notification,
            CancellationToken cancellationToken)
        {
            // This is the only cancel handler that reports "close" instead of "cancel".
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_tp_info",
                "meshnet_tp_info", "close"), cancellationToken);
        }

        public async Task Handle(MeshnetAutoProtocolShown notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_auto_protocol_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetAutoProtocolConfirmClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_auto_protocol_demander",
                "meshnet_auto_protocol_demander", "reconnect_and_continue"), cancellationToken);
        }

        public async Task Handle(MeshnetAutoProtocolCancelClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_auto_protocol_demander",
                "meshnet_auto_protocol_demander", "cancel"), cancellationToken);
        }

        /// <summary>
        /// Unlike the other prompts, this one is reported under "connection_settings", not
        /// "meshnet_screen". Reconnect selects which of two screen names is sent. For example,
        /// Reconnect = true gives "meshnet_disable_valsalia_and_reconnect_demander".
        /// </summary>
        public async Task Handle(MeshnetChangeProtocolWhileMeshOnShown notification, CancellationToken cancellationToken)
        {
            // The confirm and cancel handlers below repeat this same two-way choice, so all three
            // events for one Reconnect value carry the same prompt name.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("connection_settings",
                notification.Reconnect
                    ? "meshnet_disable_valsalia_and_reconnect_demander"
                    : "meshnet_disable_valsalia_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetChangeProtocolWhileMeshOnConfirmClicked notification,
            CancellationToken cancellationToken)
        {
            // The choice matches the Shown handler, and the result fills both the first and second
            // ButtonClicked arguments. For example, Reconnect = true gives
            // "meshnet_disable_valsalia_and_reconnect_demander" with the item
            // "turn_off_meshnet_and_reconnect".
            var fromReferenceAndItemName = notification.Reconnect
                ? "meshnet_disable_valsalia_and_reconnect_demander"
                : "meshnet_disable_valsalia_demander";

            // The button label also depends on Reconnect. For example, Reconnect = false gives the
            // "meshnet_disable_valsalia_demander" screen with the "turn_off_meshnet" item.
            var itemName = notification.Reconnect
                ? "turn_off_meshnet_and_reconnect"
                : "turn_off_meshnet";

            await Handle(() => _bridaLiaAnalytics.ButtonClicked(fromReferenceAndItemName,
                fromReferenceAndItemName, itemName), cancellationToken);
        }

        public async Task Handle(MeshnetChangeProtocolWhileMeshOnCancelClicked notification,
            CancellationToken cancellationToken)
        {
            // Only the prompt name depends on Reconnect here. The button label stays "cancel" for
            // both values.
            var fromReferenceAndItemName = notification.Reconnect
                ? "meshnet_disable_valsalia_and_reconnect_demander"
                : "meshnet_disable_valsalia_demander";

            await Handle(() => _bridaLiaAnalytics.ButtonClicked(fromReferenceAndItemName,
                fromReferenceAndItemName, "cancel"), cancellationToken);
        }

        public async Task Handle(MeshnetTemporaryDisableShown notification, CancellationToken cancellationToken)
        {
            // The temporary disable prompt uses the "meshnet_screen" parent like the other
            // fixed-name prompts.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen",
                "meshnet_temporarily_disable_demander"), cancellationToken);
        }

        public async Task Handle(MeshnetTemporaryDisableConfirmClicked notification,
            CancellationToken cancellationToken)
        {
            // This is the only confirm in the class labelled "connect".
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_temporarily_disable_demander",
                "meshnet_temporarily_disable_demander", "connect"), cancellationToken);
        }

        public async Task Handle(MeshnetTemporaryDisableCancelClicked notification,
            CancellationToken cancellationToken)
        {
            // The last prompt follows the common cancel pattern: the prompt name is sent twice and
            // the label is "cancel".
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("meshnet_temporarily_disable_demander",
                "meshnet_temporarily_disable_demander", "cancel"), cancellationToken);
        }
    }
}
