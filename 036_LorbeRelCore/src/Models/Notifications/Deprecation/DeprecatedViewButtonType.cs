/*
 * Buttons of a deprecation notice, numbered implicitly from Update (0) to WaitForUpdateBtn (7).
 */
namespace LorbeRel.Core.Models.Notifications.Deprecation;
public enum DeprecatedViewButtonType
{
    Update,
    Download,
    RemindLater,

    // Members the application's callers use
    Cancel,
    DownloadVpnBtn,
    RemindMeLater,
    UpdateClientBtn,
    WaitForUpdateBtn
}
