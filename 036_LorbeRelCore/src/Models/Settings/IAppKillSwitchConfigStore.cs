/*
 * The same enabled flag and app list as the facade, plus a synchronous Cached AppKillSwitchConfig
 * property.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IAppKillSwitchConfigStore
{
    AppKillSwitchConfig Cached { get; }
    Task<bool> GetIsEnabled();
    Task SetIsEnabled(bool value);
    Task<KillSwitchApp[]> GetApps();
    Task SetApps(KillSwitchApp[] value);
}
