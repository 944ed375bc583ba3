using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Vpn.Meshnet.Enums;
using Liberation.Vpn.Meshnet.Models;

namespace Liberation.Vpn.Meshnet
{
    /// <summary>
    /// A meshnet implementation as the service drives it; failures come back as Error and are
    /// also raised through ErrorOccurred.
    /// </summary>
    public interface IMeshnetManager
    {
        event EventHandler<MeshnetErrorOccurredEventArgs> ErrorOccurred;
        event EventHandler<string[]> EndpointChanged;

        Task<List<string>> GenerateKey();
        Task Setup(string privateKey, string settings);
        Task<MeshnetReturnStatus> Enable();
        Task<MeshnetReturnStatus> Disable();
        Task<MeshnetReturnStatus> Deinitialize();
        Task<MeshnetReturnStatus> BlockIncomingConnection(string[] publicKeys);
        Task<MeshnetReturnStatus> AllowIncomingConnection(string[] publicKeys);
        Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice);
        Task<string> HostInfo();
        MeshnetState GetMeshnetState();
    }
}
