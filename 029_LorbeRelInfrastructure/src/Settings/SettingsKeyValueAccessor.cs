/*
 * Stores string values per user name and key in one JSON file, as a map of users to maps of keys
 * to values. Each update waits on a one-slot semaphore, reads the whole file, sets one value and
 * writes the whole map back. Two updates through one instance therefore cannot interleave their
 * read and write.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Core.Interfaces.FileInteraction;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Keeps setting values per user and key in one JSON file under the program data folder.
/// </summary>
public class SettingsKeyValueAccessor : IKeyValueAccessor
{
    internal const string FileName = "settings-values.json";

    private readonly string _filePath;
    private readonly IJsonSerializer _serializer;
    private readonly SemaphoreSlim _lock = new(1, 1);

    public SettingsKeyValueAccessor(IDirectoryPathProvider pathProvider, IJsonSerializer serializer)
    {
        _filePath = Path.Combine(pathProvider.GetProgramDataPath(), FileName);
        _serializer = serializer;
    }

    public async Task<bool> UpdateKeyValue(string userName, string key, string value)
    {
        await _lock.WaitAsync();
        try
        {
            // A missing file reads as null, so the first update starts from an empty map.
            var values = await Read() ?? new Dictionary<string, Dictionary<string, string>>();
            if (!values.TryGetValue(userName, out var userValues))
            {
                userValues = new Dictionary<string, string>();
                values[userName] = userValues;
            }

            userValues[key] = value;

            Directory.CreateDirectory(Path.GetDirectoryName(_filePath)!);
            // File.Create truncates the old file, so the full map is written each time.
            await using var stream = File.Create(_filePath);
            await _serializer.SerializeAsync(stream, values);
            return true;
        }
        catch (IOException)
        {
            // IO errors, and access errors below, return false. Any other exception propagates,
            // and the finally block still releases the lock.
            return false;
        }
        catch (System.UnauthorizedAccessException)
        {
            return false;
        }
        finally
        {
            _lock.Release();
        }
    }

    private async Task<Dictionary<string, Dictionary<string, string>>?> Read()
    {
        if (!File.Exists(_filePath))
        {
            return null;
        }

        await using var stream = File.OpenRead(_filePath);
        return await _serializer.DeserializeAsync<Dictionary<string, Dictionary<string, string>>>(stream);
    }
}
