/*
 * Contract that lets meshnet leak guarding follow VPN state changes and be switched on.
 */
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Service.Contracts.Interfaces.Security
{
    public interface IMeshnetLeakGuardService
    {
        void MeshnetLeakGuardVpnStateHandler(VpnState vpnState);

        void EnableMeshnetLeakGuard();
    }
}
