namespace Liberation.Vpn.VPN
{
    /// <summary>
    /// A VPN manager's state with the connection it concerns; during a reconnect the second
    /// connection is the one being replaced.
    /// </summary>
    public class VpnStatus
    {
        public VpnStatus() : this(VpnState.Disconnected, null)
        {
        }

        public VpnStatus(VpnState state, VpnConnection connection, VpnConnection secondConnection = null,
            AssignedIpInformation assignedIpInformation = null)
        {
            State = state;
            Connection = connection;
            SecondConnection = secondConnection;
            AssignedIpInformation = assignedIpInformation;
        }

        public VpnState State { get; }
        public VpnConnection Connection { get; }
        public VpnConnection SecondConnection { get; }
        public AssignedIpInformation AssignedIpInformation { get; }
        public bool HasConnectionValue => Connection != null;
        /// <summary>
        /// A status that carries the connection being replaced belongs to a reconnect.
        /// </summary>
        public bool IsReconnecting => SecondConnection != null;
    }
}
