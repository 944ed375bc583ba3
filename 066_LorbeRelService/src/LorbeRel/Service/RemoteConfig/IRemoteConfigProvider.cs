using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

/// <summary>
/// Fetches the remote configuration.
/// </summary>
public interface IRemoteConfigProvider
{
    Task<ConfigResponse> GetRemoteConfigAsync();
}
