using System;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports a failed connection attempt with its reason label.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectingFailureNotification : Event
    {
        /// <summary>
        /// Represents the failure reason. 
        /// Possible values:        one of TransportNotEstablished, AccessDenied, or CannotSetupKernelInterface, or General.
        /// Text Example:       "TransportNotEstablished"       or "AccessDenied"       or "CannotSetupKernelInterface"
        /// </summary>
        public string Label { get; }

        /// <summary>
        /// Represents the server for which connection was initiated. May differ from configured connection server. In case of connecting to server group, VPN service selects random or recommended server. 
        /// Possible values:        Server name in serverName format, not server group format
        /// Example:    "us1234"                (No spaces allowed)
        /// </summary>
        public string Server { get; }

        /// <summary>
        /// Represens the VPN Provider Version, in most cases this will be Linux or Windows, but can be Helium, Mini,...
        /// </summary>
        public string VpnProviderVersion { get; }

        /// <summary>
        /// The tunnel technology of the failed attempt; it picks the analytics error-code family.
        /// </summary>
        public Technology VpnTechnology { get; init; } = Technology.UNDEFINED;

        /// <summary>
        /// The VPN error behind the failure.
        /// </summary>
        public VpnErrorType NotificationError { get; init; } = VpnErrorType.Unknown;

        /// <summary>
        /// The error text, which the notification carries as its label.
        /// </summary>
        public string ErrorMessage => Label;

        /// <summary>
        /// Version is optional and stays null when omitted.
        /// </summary>
        public ConnectingFailureNotification(string label, string server, string vpnProviderVersion = null)
        {
            Label = label;
            Server = server;
            VpnProviderVersion = vpnProviderVersion;
        }
    }
}
