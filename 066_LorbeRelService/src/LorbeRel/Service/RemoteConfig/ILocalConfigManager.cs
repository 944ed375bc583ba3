namespace LorbeRel.Service.RemoteConfig;

/// <summary>
/// The local copy of the last fetched remote configuration.
/// </summary>
public interface ILocalConfigManager
{
    void Write(ConfigResponse entity);

    ConfigResponse GetLocalConfig();
}
