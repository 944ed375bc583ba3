using System;

namespace Liberation.Vpn.ValsaLia.WinTun.Management
{
    public class ValsaliaStatusChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Status is the native status code; AdapterLuid is 0 when raised by ValsaLiaConnector.
        /// </summary>
        public ValsaliaStatusChangedEventArgs(int status, ulong adapterLuid)
        {
            Status = status;
            AdapterLuid = adapterLuid;
        }
        public int Status { get; }

        public ulong AdapterLuid { get; }
    }
}
