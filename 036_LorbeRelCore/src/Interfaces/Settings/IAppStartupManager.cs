using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Turns starting the app with Windows on or off.
    /// </summary>
    public interface IAppStartupManager
    {
        Task SetAutoStart(bool value);

        bool IsAutoStartEnabled();

        /// <summary>
        /// Applies the stored start-with-Windows setting.
        /// </summary>
        void SetAutoStartFromSettings();
    }
}
