/*
 * Split tunneling flag, mode and app list with async accessors and a Cached config. The mode is
 * ServiceSplitTunnelingMode, whose values 1 and 2 match SplitTunnelingMode's.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface ISplitTunnelingConfigStore
{
    SplitTunnelingConfig Cached { get; }
    Task<bool> GetIsEnabled();
    Task SetIsEnabled(bool value);
    Task<LorbeRel.Core.SplitTunneling.ServiceSplitTunnelingMode> GetMode();
    Task SetMode(LorbeRel.Core.SplitTunneling.ServiceSplitTunnelingMode value);
    Task<SplitTunnelingAppConfig[]> GetApps();
    Task SetApps(SplitTunnelingAppConfig[] value);
}
