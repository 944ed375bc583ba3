using System;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Reports how and with what choices the user started a connection.
    /// </summary>
    [Obsolete("Remove once Google analytics are phased out")]
    public class ConnectionIntentNotification : Event
    {
        /// <summary>
        /// Obligatory parameter. Represents how the connection was initiated.
        /// Possible values:        'QuickConnect' or 'Reconnect'
        /// Text example:       "QuickConnect"      or "Reconnect"
        /// </summary>
        public string Action { get; }

        /// <summary>
        /// Optional parameter. Represents technology selected by user. 
        /// Possible values:        'OpenVPN', 'IKEv2', or 'ValsaLia' (order same as in VPN service)
        /// Text example:       "OpenVPN"       or "ValsaLia"
        /// </summary>
        public string Technology { get; }

        /// <summary>
        ///  Optional parameter. Represents protocol selected by user.
        ///  Possible values:        'TCP', 'UDP' (order same as in VPN service)
        ///  Text example:       "UDP"       or "TCP"
        /// </summary>
        public string Protocol { get; }

        /// <summary>
        /// Optional parameter. Represents server groups selected by user. Format is "; " (semicolon and space) separated list of server group names.
        /// Possible values:        server group names
        /// Example:    "double; p2p"
        /// </summary>
        public string ServerGroups { get; }

        /// <summary>
        /// Optional parameter. Represents the server set by user in Countries menu 
        /// Possible values:        Server name in serverName format, not server group format
        /// Example:    "us1234"            (No spaces allowed)
        /// </summary>
        public string Server { get; }

        /// <summary>
        /// Optional	Represents if the recommended server list was used.
        /// Possible values:        "0" or "1"                  0-false 1-true
        /// Text example:       "1"
        /// </summary>
        public string Recommended { get; }

        /// <summary>
        /// Only settable member and not set by the constructor, so it is null unless assigned
        /// later.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// ServerGroups is a single "; "-joined string, for example "double; p2p".
        /// </summary>
        public ConnectionIntentNotification(string action, string technology, string protocol, string serverGroups, string server, string recommended)
        {
            Action = action;
            Technology = technology;
            Protocol = protocol;
            ServerGroups = serverGroups;
            Server = server;
            Recommended = recommended;
        }
    }
}
