using System;

namespace Liberation.Vpn.VPN
{
    public class VpnErrorOccuredEventArgs : EventArgs
    {
        public VpnErrorOccuredEventArgs(VpnManagerError error, VpnConnection connection, VpnState state, string libraryVersion)
        {
            Error = error;
            Connection = connection;
            State = state;
            LibraryVersion = libraryVersion;
        }

        public VpnManagerError Error { get; }
        public VpnConnection Connection { get; }
        /// <summary>
        /// The manager's state when the error happened.
        /// </summary>
        public VpnState State { get; }
        public string LibraryVersion { get; }
    }
}
