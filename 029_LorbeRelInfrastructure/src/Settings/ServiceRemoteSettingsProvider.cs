using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Typed settings over the per-user key/value file in the program data folder, the file the
/// service side writes through IKeyValueAccessor (SettingsKeyValueAccessor). Each value is kept as
/// JSON text; values without a user live under the empty user name. A missing file, user, key or
/// an unreadable value gives the default.
/// </summary>
public class ServiceRemoteSettingsProvider : ISettingsSourceProvider
{
    private const string GlobalUser = "";

    private readonly IKeyValueAccessor _keyValueAccessor;
    private readonly string _filePath;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    public ServiceRemoteSettingsProvider(IKeyValueAccessor keyValueAccessor, IDirectoryPathProvider pathProvider)
    {
        _keyValueAccessor = keyValueAccessor;
        _filePath = Path.Combine(pathProvider.GetProgramDataPath(), SettingsKeyValueAccessor.FileName);
    }

    public T GetValue<T>(string key = "", T defaultValue = default(T)) => GetUserValue(GlobalUser, key, defaultValue);

    public T GetUserValue<T>(string userNameHashed, string key, T defaultValue)
    {
        try
        {
            var values = Read();
            if (values == null
                || !values.TryGetValue(userNameHashed ?? GlobalUser, out var userValues)
                || !userValues.TryGetValue(key ?? string.Empty, out var value)
                || value == null)
            {
                return defaultValue;
            }

            return JsonSerializer.Deserialize<T>(value) ?? defaultValue;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException or NotSupportedException)
        {
            _log.ErrorException($"Failed to read setting '{key}'", e);
            return defaultValue;
        }
    }

    public async Task Update<T>(T settingsDto, string key = "")
    {
        var stored = await _keyValueAccessor
            .UpdateKeyValue(GlobalUser, key ?? string.Empty, JsonSerializer.Serialize(settingsDto))
            .ConfigureAwait(false);
        if (!stored)
        {
            _log.ErrorFormat("Failed to store setting '{0}'", key);
        }
    }

    private Dictionary<string, Dictionary<string, string>>? Read()
    {
        if (!File.Exists(_filePath))
        {
            return null;
        }

        using var stream = new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream);
    }
}
