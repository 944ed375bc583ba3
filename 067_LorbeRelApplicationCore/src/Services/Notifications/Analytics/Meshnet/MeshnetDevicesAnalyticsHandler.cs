/*
 * Reports Meshnet device-management actions (tab views, per-device buttons and per-device
 * switches) to _bridaLiaAnalytics. Each report is wrapped in a lambda and routed through the
 * inherited Handle, which was given a delegate built on the Meshnet events toggle. Per-device
 * events pass IsDeviceLocal through LocalDeviceOrExternalDevice to choose the first argument.
 * Switch events also map IsOn through SwitchOnOff. Tab events ignore the notification and send
 * fixed names under "meshnet_screen".
 */
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics.Meshnet
{
    /// <summary>
    /// Eight event types, each handled by exactly one Handle overload below.
    /// </summary>
    public class MeshnetDevicesAnalyticsHandler :
        BaseAnalyticsHandler,
        IEventHandler<MeshnetRemovedFromNetwork>,
        IEventHandler<MeshnetShowExternalDevicesClicked>,
        IEventHandler<MeshnetInvitationsTabClicked>,
        IEventHandler<MeshnetShowYourDevicesClicked>,
        IEventHandler<MeshnetManageSettingsClicked>,
        IEventHandler<MeshnetIncomingConnectionSwitched>,
        IEventHandler<MeshnetTrafficRoutingSwitched>,
        IEventHandler<MeshnetLocalNetworkAccessSwitched>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        /// <summary>
        /// Same wiring as the demander handler: the toggle config is only captured in the base
        /// delegate and never stored here.
        /// </summary>
        public MeshnetDevicesAnalyticsHandler(
            IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig)
            : base(async c => await fendatoEventToggleConfig.MeshnetEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(MeshnetRemovedFromNetwork notification, CancellationToken cancellationToken)
        {
            // ButtonClicked is called here with two arguments (location, item). For a local device
            // this sends ("your_devices", "remove_from_network").
            await Handle(() => _bridaLiaAnalytics.ButtonClicked(
                    LocalDeviceOrExternalDevice(notification.IsDeviceLocal), "remove_from_network"),
                cancellationToken);
        }

        public async Task Handle(MeshnetShowExternalDevicesClicked notification, CancellationToken cancellationToken)
        {
            // Despite the Clicked event name, tab selections are reported as screen views, not
            // button clicks.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen", "external_devices"),
                cancellationToken);
        }

        public async Task Handle(MeshnetShowYourDevicesClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen", "your_devices"),
                cancellationToken);
        }

        public async Task Handle(MeshnetInvitationsTabClicked notification, CancellationToken cancellationToken)
        {
            // The invitations tab reports "invitation_screen" rather than a "_devices" name.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown("meshnet_screen", "invitation_screen"),
                cancellationToken);
        }

        public async Task Handle(MeshnetManageSettingsClicked notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked(
                    LocalDeviceOrExternalDevice(notification.IsDeviceLocal), "manage_settings"),
                cancellationToken);
        }

        public async Task Handle(MeshnetIncomingConnectionSwitched notification, CancellationToken cancellationToken)
        {
            // For example, IsDeviceLocal = false and IsOn = true gives
            // SwitchClicked("external_devices", "incoming_connections", "on").
            await Handle(() => _bridaLiaAnalytics.SwitchClicked(
                    LocalDeviceOrExternalDevice(notification.IsDeviceLocal), "incoming_connections",
                    SwitchOnOff(notification.IsOn)),
                cancellationToken);
        }

        public async Task Handle(MeshnetTrafficRoutingSwitched notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.SwitchClicked(
                    LocalDeviceOrExternalDevice(notification.IsDeviceLocal), "traffic_routing",
                    SwitchOnOff(notification.IsOn)),
                cancellationToken);
        }

        public async Task Handle(MeshnetLocalNetworkAccessSwitched notification, CancellationToken cancellationToken)
        {
            await Handle(() => _bridaLiaAnalytics.SwitchClicked(
                    LocalDeviceOrExternalDevice(notification.IsDeviceLocal), "local_network_access",
                    SwitchOnOff(notification.IsOn)),
                cancellationToken);
        }

        /// <summary>
        /// Returns the same strings the tab handlers send as screen names, so per-device actions
        /// share their location value with the matching tab view.
        /// </summary>
        private string LocalDeviceOrExternalDevice(bool isDeviceLocal)
        {
            return isDeviceLocal ? "your_devices" : "external_devices";
        }

        /// <summary>
        /// true gives "on" and false gives "off". These are the only two values sent as the switch
        /// state.
        /// </summary>
        private string SwitchOnOff(bool toggle)
        {
            return toggle ? "on" : "off";
        }
    }
}
