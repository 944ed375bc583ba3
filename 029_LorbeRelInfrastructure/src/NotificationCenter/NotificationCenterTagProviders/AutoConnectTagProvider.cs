using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// The auto-connect topic: "autoconnect-on" while it is on, "autoconnect-off" while it is off, read from the saved settings on
/// every subscription sync.
/// </summary>
public class AutoConnectTagProvider : INotificationSubscriptionTopicProvider
{
    private readonly IAppSettingsManager _appSettingsManager;

    public AutoConnectTagProvider(IAppSettingsManager appSettingsManager)
    {
        _appSettingsManager = appSettingsManager;
    }

    public Task<string[]> GetTopics()
    {
        var settings = _appSettingsManager.Get();
        return Task.FromResult(new[] { settings.AutoConnect ? "autoconnect-on" : "autoconnect-off" });
    }
}
