using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// The application settings (SettingsDto) stored whole under the settings source's default key,
/// read once and then served from memory. Save replaces the copy in memory at once and writes it
/// through to the source in the background.
/// </summary>
public class CachedSettingsRepository : ISettingsRepository
{
    private readonly ISettingsSourceProvider _settingsSource;
    private readonly object _lock = new();
    private SettingsDto? _cached;

    public CachedSettingsRepository(ISettingsSourceProvider settingsSource)
    {
        _settingsSource = settingsSource;
    }

    public SettingsDto Load()
    {
        lock (_lock)
        {
            return _cached ??= _settingsSource.GetValue<SettingsDto>() ?? new SettingsDto();
        }
    }

    public void Save(SettingsDto settings)
    {
        lock (_lock)
        {
            _cached = settings;
        }

        _settingsSource.Update(settings).SafeIgnore();
    }
}
