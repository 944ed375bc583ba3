using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

/// <summary>
/// Values of the remote configuration by key; a missing key yields the caller's default.
/// </summary>
public interface IConfigManager
{
    Task<string> GetValue(string key, string defaultValue);

    Task<int> GetValue(string key, int defaultValue);

    Task<T> GetValue<T>(string key, T defaultValue = default);
}
