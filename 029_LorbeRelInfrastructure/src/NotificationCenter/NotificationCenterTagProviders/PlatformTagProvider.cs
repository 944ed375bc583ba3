using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The platform topic: messages for the Windows app.
/// </summary>
public class PlatformTagProvider : INotificationSubscriptionTopicProvider
{
    public Task<string[]> GetTopics() => Task.FromResult(new[] { "windows" });
}
