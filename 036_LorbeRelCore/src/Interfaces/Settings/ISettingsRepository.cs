/*
 * Loads and saves the whole settings object synchronously.
 */
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ISettingsRepository
    {
        SettingsDto Load();

        void Save(SettingsDto settings);
    }
}
