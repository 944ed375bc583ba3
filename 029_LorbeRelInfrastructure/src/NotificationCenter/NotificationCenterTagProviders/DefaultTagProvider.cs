using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The topics every app subscribes to: content, offers, the deep-link versions it understands and
/// its own version.
/// </summary>
public class DefaultTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IStaticAppSettings _staticAppSettings;

    public DefaultTagProvider(IStaticAppSettings staticAppSettings)
    {
        _staticAppSettings = staticAppSettings;
    }

    public Task<string[]> GetTopics() => Task.FromResult(new[]
    {
        "content", "offer", "deeplink-v1", "deeplink-v2", "deeplink-v3",
        _staticAppSettings.AppVersion().ToString()
    });
}
