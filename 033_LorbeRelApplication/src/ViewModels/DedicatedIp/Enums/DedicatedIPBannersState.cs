/*
 * Which dedicated IP banner to show: none, an upsell, or setup.
 */
namespace LorbeRel.Application.ViewModels.DedicatedIp.Enums;

public enum DedicatedIPBannersState
{
    Hidden,
    ShowUpsell,
    ShowSetup,
}
