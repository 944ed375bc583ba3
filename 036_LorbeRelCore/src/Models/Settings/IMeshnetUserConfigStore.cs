/*
 * Mesh network user settings with paired asynchronous getters and setters. They cover the enabled,
 * learn-more, context-menu, multi-user turn-off and disclaimer flags, the banner flag, the
 * downloads location string and safety-basics acceptance. Cached returns a MeshnetUserConfig
 * synchronously.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IMeshnetUserConfigStore
{
    MeshnetUserConfig Cached { get; }
    Task<bool> GetEnabled();
    Task SetEnabled(bool value);
    Task<bool> GetLearnMoreExpanded();
    Task SetLearnMoreExpanded(bool value);
    Task<bool> GetWindowsContextMenuEnabled();
    Task SetWindowsContextMenuEnabled(bool value);
    Task<bool> GetMultiUserTurnOffEnabled();
    Task SetMultiUserTurnOffEnabled(bool value);
    Task<bool> GetTrafficRoutingDisclaimerShown();
    Task SetTrafficRoutingDisclaimerShown(bool value);
    Task<bool> GetDownloadsLocationBannerShown();
    Task SetDownloadsLocationBannerShown(bool value);
    Task<string> GetDownloadsLocation();
    Task SetDownloadsLocation(string value);
    Task<bool> GetSafetyBasicsAccepted();
    Task SetSafetyBasicsAccepted(bool value);
}
