/*
 * Names the banner modes: hidden, upsell, or setup.
 */
namespace LorbeRel.Application.ViewModels.DedicatedServers;

public enum DedicatedServerBannerState
{
    Hidden,
    ShowUpsell,
    ShowSetup,
}
