using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings
{
    /// <summary>
    /// Internet and app kill switch settings, including the app list and pauses.
    /// </summary>
    public interface IKillSwitchSettingsManager
    {
        /// <summary>
        /// Result tells whether the internet kill switch change succeeded.
        /// </summary>
        Task<bool> SetInternetKillSwitch(bool enable);

        Task SetKillSwitch(bool enabled);

        Task SetKillSwitchApps(AppInfo[] apps);

        Task RemoveKillSwitchApp(AppInfo appInfo);

        Task<AppInfo[]> GetKillSwitchApps();

        /// <summary>
        /// Pause and unpause form a pair; an unpause should follow every pause.
        /// </summary>
        Task PauseAppKillSwitch();

        Task UnpauseAppKillSwitch();

        Task<bool> IsAppKillSwitchEnabled();

        Task<bool> GetInternetKillSwitchEnabled();

        Task ApplyStoredSettings();

        /// <summary>
        /// Drops listed apps no longer present and returns those removed.
        /// </summary>
        Task<AppInfo[]> RemoveNonexistentKillSwitchApps();

        /// <summary>
        /// Pairs with RestoreInternetKillSwitch; true when it was actually disabled.
        /// </summary>
        Task<bool> TemporarilyDisableKillSwitch();

        Task RestoreInternetKillSwitch();

        Task<bool> ToggleInternetUsingLeakBlock(bool enable);

        /// <summary>
        /// The stored internet kill switch state, read without a round trip.
        /// </summary>
        bool IsInternetKillSwitchEnabled();

        bool IsInternetKillSwitchInFullMode();

        Task<bool> IsLeakBlockEnabled();

        /// <summary>
        /// Lets this app's traffic through the leak block; true when the service applied it.
        /// </summary>
        Task<bool> TemporarilyEnableInternetUsingLeakBlock();
    }
}
