/*
 * Asynchronous accessors for an enabled flag and a KillSwitchApp array.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IAppKillSwitchConfigFacade
{
    Task<bool> GetIsEnabled();
    Task SetIsEnabled(bool value);
    Task<KillSwitchApp[]> GetApps();
    Task SetApps(KillSwitchApp[] value);
}
