using System;

namespace Liberation.Vpn.VPN
{
    public class InitializeFinishedEventArgs : EventArgs
    {
        public InitializeFinishedEventArgs(bool succeeded, string errorCode, string libraryVersion)
        {
            Succeeded = succeeded;
            ErrorCode = errorCode;
            LibraryVersion = libraryVersion;
        }

        public bool Succeeded { get; }
        public string ErrorCode { get; }
        public string LibraryVersion { get; }
    }
}
