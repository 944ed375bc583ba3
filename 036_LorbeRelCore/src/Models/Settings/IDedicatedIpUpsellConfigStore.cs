/*
 * Two shown flags, one for a banner and one for an in-app notification, with async accessors and a
 * Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IDedicatedIpUpsellConfigStore
{
    DedicatedIpUpsellConfig Cached { get; }
    Task<bool> GetBannerShown();
    Task SetBannerShown(bool value);
    Task<bool> GetInAppNotificationShown();
    Task SetInAppNotificationShown(bool value);
}
