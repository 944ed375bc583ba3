/*
 * Asynchronously provides the tags to subscribe to in the notification center.
 */
namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface INotificationCenterTagProvider
{
    Task<string[]> GetTagsToSubscribe();
}
