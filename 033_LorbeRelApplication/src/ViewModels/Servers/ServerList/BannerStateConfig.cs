/*
 * Holds three flags recording whether each banner has been closed, grouped under the BannerState
 * section key.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class BannerStateConfig
{
    public const string SectionKey = "BannerState";

    public bool IsObfuscatedBannerClosed { get; set; }

    public bool IsDoubleBannerClosed { get; set; }

    public bool IsOnionBannerClosed { get; set; }
}
