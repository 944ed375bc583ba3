using System;

namespace Liberation.Vpn.VPN
{
    public class VpnStatusChangedEventArgs : EventArgs
    {
        public VpnStatusChangedEventArgs(VpnStatus status, string libraryVersion, bool forceFixLeaks, ulong adapterLuid)
        {
            Status = status;
            LibraryVersion = libraryVersion;
            ForceFixLeaks = forceFixLeaks;
            AdapterLuid = adapterLuid;
        }

        public VpnStatus Status { get; }
        public string LibraryVersion { get; }
        public bool ForceFixLeaks { get; }
        public ulong AdapterLuid { get; }
    }
}
