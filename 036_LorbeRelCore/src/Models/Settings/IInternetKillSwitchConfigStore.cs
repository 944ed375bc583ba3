/*
 * One enabled flag with async accessors and a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IInternetKillSwitchConfigStore
{
    InternetKillSwitchConfig Cached { get; }
    Task<bool> GetIsEnabled();
    Task SetIsEnabled(bool value);
}
