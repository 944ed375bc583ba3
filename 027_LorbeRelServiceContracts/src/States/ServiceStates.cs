namespace LorbeRel.Service.Contracts.States
{
    /// <summary>
    /// Service lifecycle stages in the order they are declared, from start to stop.
    /// </summary>
    public enum ServiceLifetime
    {
        Starting,
        AfterInit,
        PreloadLibs,
        BeforeStartup,
        AfterStartup,
        BeforeShutdown,
        Stopped,
    }

    /// <summary>
    /// Keys that VPN Service uses.
    /// </summary>
    public static class VpnServiceStateKeys
    {
        /// <summary>
        /// Prefix shared by the service-scoped keys below, for example "vpn.service.version".
        /// </summary>
        public const string VpnPrefix = "vpn.service";
        /// <summary>
        /// Vpn service version.
        /// </summary>
        public const string VpnVersion = VpnPrefix + ".version";
        /// <summary>
        /// VpnService lifetime. See <see cref="ServiceLifetime"/>.
        /// </summary>
        public const string VpnLifetime = VpnPrefix + ".lifetime";
        /// <summary>
        /// Short names used as key suffixes, e.g. PidServiceName becomes "pid!.svc".
        /// </summary>
        public const string ServiceShortName = "svc";
        public const string ApplicationShortName = "app";
        public const string ThreadProtectionShortName = "tp";
        /// <summary>
        /// We have to use this name for inter-service compatibility. "pid!" - pid, "svc" - service.
        /// </summary>
        public const string PidServiceName = "pid!." + ServiceShortName;
        /// <summary>
        /// These keys do not use the VpnPrefix.
        /// </summary>
        public const string VpnKillSwitch = "vpn.killswitch";
        public const string VpnConnectionType = "vpn.connection.type";
        public const string MeshnetStatus = "meshnet.status";
    }
}
