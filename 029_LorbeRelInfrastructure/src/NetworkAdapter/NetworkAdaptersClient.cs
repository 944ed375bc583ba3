using System;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.ServiceProxy.NetworkAdapter;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.NetworkAdapter;

/// <summary>
/// Asks the service, over its gRPC network adapter endpoint, for the state of the tunnel adapter;
/// a failed call is logged and reported as None.
/// </summary>
public class NetworkAdaptersClient : INetworkAdaptersClient
{
    private readonly INetworkAdapterTypeInformationGrpc _adapterTypeInformationGrpc;
    private readonly ILogger<NetworkAdaptersClient> _logger;

    public NetworkAdaptersClient(INetworkAdapterTypeInformationGrpc adapterTypeInformationGrpc,
        ILogger<NetworkAdaptersClient> logger)
    {
        _adapterTypeInformationGrpc = adapterTypeInformationGrpc;
        _logger = logger;
    }

    public async Task<ValsaliaAdapterState> GetValsaliaAdapterState()
    {
        try
        {
            return await _adapterTypeInformationGrpc.GetValsaliaAdapterState();
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to get the tunnel adapter state");
            return ValsaliaAdapterState.None;
        }
    }
}
