/*
 * Gets and sets whether the dedicated IP upsell banner was closed.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IDedicatedIpUpsellBannerSetting
{
    Task<bool> GetBannerClosed();

    Task SetBannerClosed(bool closed);
}
