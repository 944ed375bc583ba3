using System;
using System.Net;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Service.Contracts.Interfaces.Route
{
    /// <summary>
    /// Heals corrupted, removed or missing route configuration.
    /// </summary>
    public interface IRouteConfigurationSelfHealer
    {
        /// <summary>
        /// Heal any corrupted LorbeRel routes, re-add ones that were removed.
        /// </summary>
        /// <param name="specificDestination">Destinations to check for healing <see cref="IPNetwork"/>.</param>
        Task TryHeal(IPNetwork? specificDestination = default);

        /// <summary>
        /// Start healer for VPN.
        /// </summary>
        /// <param name="protocolToHeal">Protocol.</param>
        /// <returns>True if start was executed.</returns>
        bool TryStart(VpnProtocol protocolToHeal);

        /// <summary>
        /// Resume the healer.
        /// </summary>
        /// <returns>True if it was resumed.</returns>
        bool TryResume();

        /// <summary>
        /// Stop the healer, must be stopped on every disconnect.
        /// </summary>
        /// <param name="timeout">Timeout for stopping the healer.</param>
        /// <param name="andReset">Reset settings for force stop.</param>
        /// <returns>True if was stopped gracefully.</returns>
        Task<bool> TryStop(TimeSpan timeout, bool andReset = false);
    }
}
