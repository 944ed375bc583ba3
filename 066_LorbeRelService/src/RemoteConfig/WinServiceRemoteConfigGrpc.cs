/*
 * Exposes the config manager's string lookup over gRPC, so a client gets the value for a key, or
 * its own default when the key is absent.
 */
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.RemoteConfig;
using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

[GrpcService]
internal sealed class WinServiceRemoteConfigGrpc(IConfigManager configManager) : IRemoteConfigGrpc, IGrpcService<IRemoteConfigGrpc>
{
    private readonly IConfigManager _configManager = configManager;

    public Task<string> GetValueOfKey(string key, string defaultValue)
    {
        return _configManager.GetValue(key, defaultValue);
    }
}
