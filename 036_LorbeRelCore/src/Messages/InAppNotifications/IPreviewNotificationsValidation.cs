/*
 * Decides synchronously whether a preview notification may be shown.
 */
namespace LorbeRel.Core.Messages.InAppNotifications
{
    public interface IPreviewNotificationsValidation
    {
        bool IsValidToNotify();
    }
}
