/*
 * Lists two item style kinds; Bullet is zero, so it is the default.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent
{
    public enum StyleType
    {
        Bullet,
        Checkmark
    }
}
