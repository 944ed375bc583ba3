using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings;

/// <summary>
/// A store of named values. <see cref="Create"/> gives a view scoped to one settings key (the store
/// the values live in, such as "local" or "service") and one prefix (the section inside it).
/// </summary>
public interface ISettings
{
    /// <summary>
    /// The stored value, or the type's default when nothing is stored under the name.
    /// </summary>
    Task<T> Get<T>(string name);

    Task Write<T>(string name, T value);

    ISettings Create(SettingsKey key, SettingsPrefix prefix);
}
