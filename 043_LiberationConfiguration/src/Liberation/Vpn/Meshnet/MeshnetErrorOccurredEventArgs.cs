using System;
using Liberation.Vpn.Meshnet.Models;

namespace Liberation.Vpn.Meshnet
{
    public class MeshnetErrorOccurredEventArgs : EventArgs
    {
        public MeshnetErrorOccurredEventArgs(MeshnetManagerError error)
        {
            Error = error;
        }

        public MeshnetManagerError Error { get; }
    }
}
