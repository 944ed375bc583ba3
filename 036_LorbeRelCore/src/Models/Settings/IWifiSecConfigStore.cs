/*
 * One introduced flag with async accessors and a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IWifiSecConfigStore
{
    WifiSecConfig Cached { get; }
    Task<bool> GetIsWifiSecIntroduced();
    Task SetIsWifiSecIntroduced(bool value);
}
