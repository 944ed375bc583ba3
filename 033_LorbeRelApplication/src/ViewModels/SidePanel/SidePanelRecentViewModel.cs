/*
 * Side panel entry for a recently used connection; its name, type, country code and server group
 * come from the stored Recent. Connect schedules a connection on a background task after a 500 ms
 * delay and returns at once. The delayed step records whether the connection started from the
 * dashboard or the tray. For Meshnet recents it also checks traffic routing, and it then passes
 * the recent's connect parameters to the VPN connection controller.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Shared;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public class SidePanelRecentViewModel : SidePanelItemViewModel
    {
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly IMeshnetTrafficRoutingValidator _meshnetTrafficRoutingValidator;
        private readonly Recent _recent;
        private bool _isRunning;

        public SidePanelRecentViewModel(Recent recent, IVpnConnectionController vpnConnectionController,
            SidePanelGroupDescriptor group, IMeshnetTrafficRoutingValidator meshnetTrafficRoutingValidator)
            : base(group, recent.Name)
        {
            _recent = recent;
            _vpnConnectionController = vpnConnectionController;
            _meshnetTrafficRoutingValidator = meshnetTrafficRoutingValidator;
        }

        public RecentType RecentType => _recent.Type;

        public string Name => _recent.Name;

        public string CountryCode => _recent.CountryCode;

        /// <summary>
        /// Null when the recent has no connect parameters.
        /// </summary>
        public ServerGroup? Category => _recent.UiConnectParameters?.Query.ServerGroup;
        
        public override async Task Connect()
        {
            // Once a run has set _isRunning, further calls return immediately until its finally
            // block clears the flag.
            if (_isRunning)
            {
                await Task.CompletedTask;
                return;
            }

            // Not awaited, so the returned task completes before the delay ends, and exceptions
            // from the connection do not reach the caller.
            Task.Run(async () =>
            {
                try
                {
                    _isRunning = true;
                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                    await ConnectAfterDelay();
                }
                finally
                {
                    _isRunning = false;
                }
            }).SafeIgnore();
            await Task.CompletedTask;
        }

        private async Task ConnectAfterDelay()
        {
            // UiConnectParameters must not be null here; its analytics data is replaced on every
            // attempt.
            _recent.UiConnectParameters.AnalyticsData = new ConnectAnalyticsData() { Origin = IsFromDashboard ? ConnectOrigin.Dashboard : ConnectOrigin.Tray };

            var canConnectWithTT = true;

            if (_recent.Type == RecentType.Meshnet)
            {
                // Only Meshnet recents need the routing check; other types go straight to
                // connecting.
                canConnectWithTT = await _meshnetTrafficRoutingValidator.CanStartTrafficRouting();
            }

            if (!canConnectWithTT)
            {
                // A failed check ends the attempt without connecting.
                return;
            }

            await _vpnConnectionController.Connect(_recent.UiConnectParameters);
        }

        public override void More(object selected)
        {
        }
    }
}
