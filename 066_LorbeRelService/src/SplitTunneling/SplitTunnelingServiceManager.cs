/*
 * Reacts to VPN status changes by switching split tunneling on or off through
 * ISplitTunnelingService. A Connected status gathers the main network adapter's information and
 * the VPN's assigned addresses, reading the VPN adapter's IPv4 address when the status carries
 * none. Split tunneling is applied only when both are found. A Disconnected status turns split
 * tunneling off unless the connection is reconnecting. Missing adapter information is sent to
 * crash reporting and logged, and that status is then skipped.
 */
using System.Net;
using LibVPN = Liberation.Vpn.VPN;
using CoreModels = LorbeRel.Core.Models.NetworkAdapter;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.NetworkAdapter;
using Microsoft.Extensions.Logging;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;
using INetworkAdapterInformationService = LorbeRel.Service.NetworkAdapter.INetworkAdapterInformationService;

namespace LorbeRel.Service.SplitTunneling
{
    public class SplitTunnelingServiceManager : ISplitTunnelingServiceManager
    {
        private readonly ISplitTunnelingService _splitTunnelingService;
        private readonly ICrashReporting _crashReporting;
        private readonly IMainNetworkAdapterInformationRepository _mainNetworkAdapterInformationRepository;
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        private readonly ILogger _log;

        public SplitTunnelingServiceManager(
            IMainNetworkAdapterInformationRepository mainNetworkAdapterInformationRepository,
            ISplitTunnelingService splitTunnelingService,
            ICrashReporting crashReporting,
            INetworkAdapterInformationService networkAdapterInformationService,
            ILogger<SplitTunnelingServiceManager> log)
        {
            _mainNetworkAdapterInformationRepository = mainNetworkAdapterInformationRepository;
            _splitTunnelingService = splitTunnelingService;
            _crashReporting = crashReporting;
            _networkAdapterInformationService = networkAdapterInformationService;
            _log = log;
        }

        public void SplitTunnelingHandleVpnStatus(LibVPN.VpnStatus vpnStatus)
        {
            // States other than Disconnected and Connected are ignored, so intermediate states
            // leave the current split tunneling setup as it is.
            switch (vpnStatus.State)
            {
                case LibVPN.VpnState.Disconnected:
                    DisableSplitTunneling(vpnStatus);
                    break;
                case LibVPN.VpnState.Connected:
                    ApplySplitTunneling(vpnStatus);
                    break;
            }
        }

        private void DisableSplitTunneling(LibVPN.VpnStatus vpnStatus)
        {
            // During a reconnect the disable call is skipped, leaving the existing split tunneling
            // in place; a later Connected status goes through ApplySplitTunneling again.
            if (vpnStatus.IsReconnecting)
            {
                return;
            }
            _splitTunnelingService.DisableDisconnectedSplitTunneling();
        }

        private void ApplySplitTunneling(LibVPN.VpnStatus vpnStatus)
        {
            var (ipAssignedInformation, lastMainNetworkAdapter) = GetAdaptersInfo(vpnStatus.AssignedIpInformation);

            // Either value being null means the helper already reported the problem, so nothing is
            // applied.
            if (ipAssignedInformation == null || lastMainNetworkAdapter == null)
            {
                return;
            }

            _splitTunnelingService.ApplySplitTunneling(ipAssignedInformation, lastMainNetworkAdapter);
        }

        private (LibVPN.AssignedIpInformation? ipAssignedInformation, CoreModels.NetworkAdapterInformation? lastMainNetworkAdapterInformation) GetAdaptersInfo(LibVPN.AssignedIpInformation? ipAssignedInformation)
        {
            // Queried on every Connected status; when it yields null, the VPN addresses are not
            // examined at all.
            var lastMainNetworkAdapterInformation = _mainNetworkAdapterInformationRepository.GetAndUpdateMainNetworkAdapterInformation();
            if (lastMainNetworkAdapterInformation == null)
            {
                HandleMainAdapterInfoNull();
                return (null, null);
            }

            var internalIpAssignedInformation = ipAssignedInformation;
            if (internalIpAssignedInformation == null)
            {
                var vpnNetworkAdapterInformation = _networkAdapterInformationService.GetVpnNetworkAdapterInformation();
                if (vpnNetworkAdapterInformation == null)
                {
                    HandleVpnAdapterInfoNull();
                    // The main adapter is still returned here, but the caller's null check on the
                    // IP information stops the apply anyway.
                    return (null, lastMainNetworkAdapterInformation);
                }
                // The fallback only knows the adapter's IPv4 address, so IPv6 is filled with
                // IPAddress.IPv6None.
                internalIpAssignedInformation = new LibVPN.AssignedIpInformation(vpnNetworkAdapterInformation.Ipv4Address, IPAddress.IPv6None);
            }

            return (internalIpAssignedInformation, lastMainNetworkAdapterInformation);
        }

        private void HandleMainAdapterInfoNull()
        {
            // The exception object is built only to be reported; it is not thrown, so the status
            // handler returns normally.
            _crashReporting.SendException(new SplitTunnelingException("VpnConnectionManagerProxy does not have main adapter information. SplitTunneling is disabled"), true, true);
            _log.LogError("VpnConnectionManagerProxy does not have main adapter information. SplitTunneling is disabled");
        }

        private void HandleVpnAdapterInfoNull()
        {
            _crashReporting.SendException(new SplitTunnelingException("Failed to get VPN adapter information. SplitTunneling is disabled"), true, true);
            _log.LogError("Failed to get VPN adapter information. SplitTunneling is disabled");
        }
    }
}
