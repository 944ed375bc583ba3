/*
 * Reads typed values by key, globally or per hashed user name, and updates an object by key.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ISettingsSourceProvider
    {
        T GetValue<T>(string key = "", T defaultValue = default(T));

        T GetUserValue<T>(string userNameHashed, string key, T defaultValue);

        Task Update<T>(T settingsDto, string key = "");
    }
}
