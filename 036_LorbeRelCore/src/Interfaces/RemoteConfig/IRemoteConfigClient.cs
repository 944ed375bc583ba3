/*
 * Reads a remote config string by key, with a caller-supplied default value.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.RemoteConfig;

public interface IRemoteConfigClient
{
    Task<string> GetValue(string key, string defaultValue);
}
