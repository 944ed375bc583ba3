using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// Connects, disconnects and reconnects the VPN on the user's behalf.
/// </summary>
public interface IVpnConnectionController
{
    Task Connect(UiConnectParameters parameters);

    /// <summary>
    /// Connects to the recommended server; <paramref name="calledFrom"/> names the screen for analytics.
    /// </summary>
    Task QuickConnectAsync(string calledFrom);

    Task Disconnect(DisconnectAnalyticsData? analyticsData = null);

    Task Reconnect(VpnReconnectRequested request);
}
