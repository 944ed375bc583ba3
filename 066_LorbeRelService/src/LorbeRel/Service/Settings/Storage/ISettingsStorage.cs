using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.Settings.Storage;

/// <summary>
/// The service's persisted settings.
/// </summary>
public interface ISettingsStorage
{
    ServiceSettings Load();

    void Save(ServiceSettings settings);
}
