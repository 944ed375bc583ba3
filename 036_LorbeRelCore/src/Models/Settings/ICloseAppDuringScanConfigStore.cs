/*
 * Two don't-ask flags, one for an active scan and one for VPN plus scan, with a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface ICloseAppDuringScanConfigStore
{
    CloseAppDuringScanConfig Cached { get; }
    Task<bool> GetDontAskWhenScanActive();
    Task SetDontAskWhenScanActive(bool value);
    Task<bool> GetDontAskWhenVpnAndScanActive();
    Task SetDontAskWhenVpnAndScanActive(bool value);
}
