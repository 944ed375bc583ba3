/*
 * Reads and changes split tunneling settings and the app list.
 */
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;

namespace LorbeRel.Core.Interfaces.SplitTunneling;

public interface ISplitTunnelingManager
{
    /// <summary>
    /// The enabled flag, the mode and the app list are read synchronously. Every change except
    /// RemoveNonexistentSplitTunnelingApps, and the status query, are asynchronous.
    /// </summary>
    bool IsSplitTunnelingEnabled();

    SplitTunnelingMode GetSplitTunnelingMode();

    Task SetSplitTunnelingEnabled(bool enabled);

    Task SetSplitTunnelingMode(SplitTunnelingMode mode);

    IEnumerable<AppInfo> GetApps();

    Task ApplySettingsToService();

    Task<SplitTunnelingStatus> GetSplitTunnelingStatus();

    Task SetApps(AppInfo[] apps);

    Task RemoveApp(AppInfo app);

    void RemoveNonexistentSplitTunnelingApps();
}
