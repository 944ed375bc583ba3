using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Repository for remote settings.
    /// </summary>
    public interface IRemoteSettingsRepository
    {
        /// <summary>
        /// Gets successfully loaded value for the provided key, otherwise, the provided default value if that's not
        /// possible at the moment.
        /// </summary>
        /// <param name="key">Key of the value.</param>
        /// <param name="defaultValue">Default value in case we are unable to load the value.</param>
        Task<object> GetValue(string key, string defaultValue);
    }
}
