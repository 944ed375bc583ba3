/*
 * Device-level Meshnet contract: it lists devices, finds one by IP or host name, deletes devices
 * and sets five per-device permissions. Each of these takes the MeshnetDevice object itself rather
 * than the peer identifier string that IMeshnetDeviceRepository uses. Every member is async, and
 * the changing members return MeshnetReturnStatus.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Core.Interfaces.Meshnet.Service;

public interface IMeshnetServiceDevices
{
    Task<MeshnetDevice[]> Devices();
    Task<MeshnetDevice> GetDeviceByIp(string ip);
    Task<MeshnetDevice> GetDeviceByHostName(string hostName);
    Task<MeshnetReturnStatus> PermissionIncomingConnection(
        MeshnetDevice meshnetDevice,
        bool allowIncomingConnection
    );
    Task<MeshnetReturnStatus> PermissionTrafficRouting(
        MeshnetDevice meshnetDevice,
        bool allowTrafficRouting
    );
    Task<MeshnetReturnStatus> PermissionLocalNetworkAccess(
        MeshnetDevice meshnetDevice,
        bool allowLocalNetworkAccess
    );
    Task<MeshnetReturnStatus> DeleteDevice(MeshnetDevice meshnetDevice);
    Task<MeshnetReturnStatus> PermissionReceivingFiles(
        MeshnetDevice meshnetDevice,
        bool allowReceivingFiles
    );
    Task<MeshnetReturnStatus> PermissionAlwaysAcceptFiles(
        MeshnetDevice meshnetDevice,
        bool autoAccept
    );
}
