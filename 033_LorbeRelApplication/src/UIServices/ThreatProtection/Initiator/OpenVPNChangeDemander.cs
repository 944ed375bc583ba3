/*
 * Detects an OpenVPN protocol, whether saved in settings or in use on the live connection, and
 * moves the user off it. QueryDemandApplies reads the settings and the current connection state.
 * In one case it switches the protocol silently and reports None: settings are Automatic, the VPN
 * is disconnected and an OpenVPN protocol is saved. Otherwise it maps the situation to a
 * DemandType. AgreeWithDemand queries again and applies the matching change, reconnecting when a
 * live OpenVPN connection is involved. Because the query itself can change settings, calling it
 * has effects.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Application.UIServices.ThreatProtection.Initiator
{
    public class OpenVPNChangeDemander : IThreatProtectionStartDemander
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IProtocolSetter _protocolSetter;
        private readonly IVpnConnectionController _vpnConnection;
        private readonly IVpnConnectionStateService _vpnConnectionStateService;
        private readonly IEventFacade _eventFacade;

        public int Priority => 1;

        public OpenVPNChangeDemander(
            IAppSettingsManager appSettingsManager,
            IProtocolSetter protocolSetter,
            IVpnConnectionController vpnConnection,
            IVpnConnectionStateService vpnConnectionStateService,
            IEventFacade eventFacade)
        {
            _appSettingsManager = appSettingsManager;
            _protocolSetter = protocolSetter;
            _vpnConnection = vpnConnection;
            _vpnConnectionStateService = vpnConnectionStateService;
            _eventFacade = eventFacade;
        }

        public async Task<DemandType> QueryDemandApplies()
        {
            var settings = _appSettingsManager.Get();
            var currentProtocol = settings.VpnProtocol;
            var currentVpnConnectionState = _vpnConnectionStateService.CurrentState;
            // This is true only while the VPN is not disconnected and the active server reports
            // OpenVpnTcp or OpenVpnUdp. A null anywhere in the chain makes the pattern false.
            bool currentVpnProtocolIsOpenVpn =
                currentVpnConnectionState.State != global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected
                && currentVpnConnectionState.ActiveServer?.ServerConnectRelatedInfo?.CurrentVpnProtocol
                    is global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnTcp or global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnUdp;

            var connected = await CanChangeProtocolQuietly(settings, currentVpnConnectionState);
            // Despite its name, connected is true only for Automatic settings while disconnected.
            // For example, Automatic, Disconnected and a saved OpenVpnUdp switch to automatic here
            // and return None, so no dialog is needed.
            if (connected is true && currentProtocol is global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnTcp or global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnUdp)
            {
                ChangeProtocolToAuto();
                return DemandType.None;
            }

            if (settings.ConnectionProtocol == ConnectionProtocol.Automatic
                && currentVpnProtocolIsOpenVpn)
            {
                // If the server group lists ValsaLiaUdp, or the connection parameters are null
                // (the ?? true case), the result is OpenVpnTcpToValsaLia. Otherwise it is
                // OpenVpnUdpToValsaLia.
                return currentVpnConnectionState.ConnectionParameters?.Query.ServerGroup.ServerGroupToProtocols().Contains(global::LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLiaUdp) ?? true
                    ? DemandType.OpenVpnTcpToValsaLia
                    : DemandType.OpenVpnUdpToValsaLia;
            }

            if (settings.ConnectionProtocol == ConnectionProtocol.Manual
                && currentVpnProtocolIsOpenVpn)
            {
                // This is the same check as the Automatic branch, but with Manual settings it
                // yields the ToAutomatic variants.
                return currentVpnConnectionState.ConnectionParameters?.Query.ServerGroup.ServerGroupToProtocols().Contains(global::LorbeRel.Core.Models.Vpn.VpnProtocol.ValsaLiaUdp) ?? true
                    ? DemandType.OpenVpnTcpToAutomaticValsaLia
                    : DemandType.OpenVpnUdpToAutomaticValsaLia;
            }

            // This is reached when there is no live OpenVPN connection. For example, Manual
            // settings, Disconnected and a saved OpenVpnTcp give ProtocolNoLongerAvailable.
            if (currentProtocol is global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnTcp or global::LorbeRel.Core.Models.Vpn.VpnProtocol.OpenVpnUdp)
            {
                return DemandType.ProtocolNoLongerAvailable;
            }

            return DemandType.None;
        }

        public async Task<DemandType> AgreeWithDemand()
        {
            // The query runs again so that the action matches the present state, not the state
            // shown in the dialog. It may also apply the silent switch.
            var demand = await QueryDemandApplies();
            switch (demand)
            {
                case DemandType.OpenVpnTcpToValsaLia:
                case DemandType.OpenVpnTcpToAutomaticValsaLia:
                    // Each branch changes settings before reconnecting, so the reconnect picks up
                    // the new protocol.
                    ChangeProtocolToAuto();
                    await ReconnectToVpn();
                    break;
                case DemandType.OpenVpnUdpToValsaLia:
                case DemandType.OpenVpnUdpToAutomaticValsaLia:
                    // The UDP variants also save VpnProtocol.Udp along with the Automatic
                    // connection protocol.
                    ChangeProtocolToUdp();
                    await ReconnectToVpn();
                    break;
                case DemandType.ProtocolNoLongerAvailable:
                    // No live OpenVPN connection exists in this case, so a settings change is
                    // enough and there is no reconnect.
                    ChangeProtocolToAuto();
                    break;
            }

            // Every path returns None, so the resolver treats this demander as handled after it
            // acts.
            return DemandType.None;
        }

        private void ChangeProtocolToAuto()
        {
            _protocolSetter.SetConnectionProtocol(ConnectionProtocol.Automatic);
            // The publish task is discarded, so this method does not wait for UI handlers to
            // finish.
            _ = _eventFacade.PublishOnUIThreadAsync(new AutoConnectProtocolChanged());
        }

        private void ChangeProtocolToUdp()
        {
            _protocolSetter.SetConnectionProtocol(ConnectionProtocol.Automatic);
            _appSettingsManager.Save(x => x.VpnProtocol = global::LorbeRel.Core.Models.Vpn.VpnProtocol.Udp);
            _ = _eventFacade.PublishOnUIThreadAsync(new AutoConnectProtocolChanged());
        }

        /// <summary>
        /// This returns true only when the settings use the Automatic protocol and the VPN is
        /// disconnected. It contains no awaits, so it completes synchronously.
        /// </summary>
        private async Task<bool> CanChangeProtocolQuietly(
            SettingsDto settings,
            global::LorbeRel.Core.Models.UiStates.VpnConnectionState currentVpnConnectionState)
        {
            var settingsConnectionProtocol = settings.ConnectionProtocol == ConnectionProtocol.Automatic;
            var disconnected = currentVpnConnectionState.State == global::LorbeRel.Core.Models.Vpn.VpnState.Disconnected;
            return settingsConnectionProtocol && disconnected;
        }

        private async Task ReconnectToVpn()
        {
            // The reconnect uses the default request and is awaited before AgreeWithDemand
            // returns.
            await _vpnConnection.Reconnect(VpnReconnectRequested.Default);
        }
    }
}
