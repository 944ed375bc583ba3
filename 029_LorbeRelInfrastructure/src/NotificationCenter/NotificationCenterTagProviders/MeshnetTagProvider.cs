using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The Meshnet topic: "meshnet-on" while it is on, "meshnet-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class MeshnetTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public MeshnetTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { settings.IsMeshnetEnabled ? "meshnet-on" : "meshnet-off" });
    }
}
