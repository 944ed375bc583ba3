using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Writes one setting value under a user name and key.
/// </summary>
public interface IKeyValueAccessor
{
    /// <summary>
    /// False when the value could not be written.
    /// </summary>
    Task<bool> UpdateKeyValue(string userName, string key, string value);
}
