using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

/// <summary>
/// Names the notification topics a module subscribes to.
/// </summary>
public interface INotificationSubscriptionTopicProvider
{
    Task<string[]> GetTopics();
}
