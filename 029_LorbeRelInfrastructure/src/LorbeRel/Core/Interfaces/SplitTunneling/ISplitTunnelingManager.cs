/*
 * Async contract for split tunneling settings. The enabled flag, mode and app list can be read and
 * written, applied to the service and queried for status. Apps that no longer exist can be
 * removed, and that call returns an app array.
 */
namespace LorbeRel.Core.Interfaces.SplitTunneling;

using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SplitTunneling;
using LorbeRel.Core.SplitTunneling;

public interface ISplitTunnelingManager
{
    Task<bool> IsSplitTunnelingEnabled();

    Task<SplitTunnelingMode> GetSplitTunnelingMode();

    Task SetSplitTunnelingEnabled(bool enabled);

    Task SetSplitTunnelingMode(SplitTunnelingMode mode);

    Task<AppInfo[]> GetApps();

    Task ApplySettingsToService();

    Task<SplitTunnelingStatus> GetSplitTunnelingStatus();

    Task SetApps(AppInfo[] apps);

    Task RemoveApp(AppInfo app);

    Task<AppInfo[]> RemoveNonexistentSplitTunnelingApps();
}
