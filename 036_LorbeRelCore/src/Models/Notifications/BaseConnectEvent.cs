using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Shared fields for connection events; values are fixed at construction.
    /// </summary>
    public abstract class BaseConnectEvent : Event
    {
        /// <summary>
        /// Represens time already elapsed between event's action start to end.
        /// Set only after connecting process finished
        /// </summary>
        public int? TimeValue { get; }

        /// <summary>
        /// Represents the selected configured connection server. Can be null or empty if no server selected by user. 
        /// Possible values:        Server name in serverName format, not server group format
        /// Example:    "us1234"                (No spaces allowed)
        /// </summary>
        public string Server { get; }

        /// <summary>
        /// Represents the server for which the connection was initiated and successfully established. May differ from configured connection server. In case of connecting to server group, VPN service selects random or recommended server. Equals to "" in case of failed connection attempt. 
        /// Possible values:        Server name in serverName format, not server group format;
        /// Example:    "us1234"                (No spaces allowed, localized strings not supported lowercase only)
        /// </summary>
        public ServerDescription ServerDescription { get; }

        /// <summary>
        /// Represens the VPN Provider Version, in most cases this will be Linux or Windows, but can be Helium, Mini,...
        /// </summary>
        public string VPNProviderVersion { get; }

        /// <summary>
        /// ServerDescription and the provider version default to null, so subclasses may leave them
        /// out; TimeValue is null until connecting finishes.
        /// </summary>
        protected BaseConnectEvent(int? timeValue, string server, ServerDescription serverDescription = null, string vpnProviderVersion = null)
        {
            TimeValue = timeValue;
            Server = server;
            ServerDescription = serverDescription;
            VPNProviderVersion = vpnProviderVersion;
        }
    }
}
