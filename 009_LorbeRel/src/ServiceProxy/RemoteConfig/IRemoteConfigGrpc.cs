/*
 * Looks up a remote configuration value by key, passing a default value.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.RemoteConfig
{
    public interface IRemoteConfigGrpc
    {
        Task<string?> GetValueOfKey(string key, string defaultValue);
    }
}
