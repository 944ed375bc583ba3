/*
 * Records whether the dedicated IP upsell banner and the in-app notification have been shown; both
 * start false.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = DedicatedIpUpsellConfig.SectionKey)]
public class DedicatedIpUpsellConfig
{
    public const string SectionKey = "DedicatedIpUpsell";

    public bool BannerShown { get; set; }
    public bool InAppNotificationShown { get; set; }
}
