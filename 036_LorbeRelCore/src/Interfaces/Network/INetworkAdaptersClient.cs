/*
 * Asynchronously reads the Valsalia adapter's state as a ValsaliaAdapterState flag value.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.Network;

public interface INetworkAdaptersClient
{
    Task<ValsaliaAdapterState> GetValsaliaAdapterState();
}
