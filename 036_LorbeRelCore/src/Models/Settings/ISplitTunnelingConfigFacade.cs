/*
 * Read-only view of the split tunneling settings, with no setters, plus an IsMigrated check; the
 * mode uses ServiceSplitTunnelingMode.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface ISplitTunnelingConfigFacade
{
    Task<bool> GetIsEnabled();
    Task<LorbeRel.Core.SplitTunneling.ServiceSplitTunnelingMode> GetMode();
    Task<SplitTunnelingAppConfig[]> GetApps();
    Task<bool> IsMigrated();
}
